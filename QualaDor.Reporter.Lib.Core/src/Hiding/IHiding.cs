using QualaDor.Reporter.Lib.Core.Evaluator;

namespace QualaDor.Reporter.Lib.Core.Hiding
{
    /// <summary>
    /// Interface that denotes hiding a question.
    /// </summary>
    public interface IHiding : IBaseEquality
    {
        /// <summary>
        /// Evaluates whether the question should be hidden.
        /// </summary>
        /// <returns>Whether the question should be hidden or not</returns>
        bool Hide();
    }
}
