using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Evaluator;

namespace QualaDor.Reporter.Lib.Core.Linking
{
    /// <summary>
    /// One conditional jump to another question. UseLink decides whether the link applies, and Next
    /// gives the question to continue with.
    /// </summary>
    public interface ILinking : IBaseEquality
    {
        IQuestion LinkedQuestion { get; set; }
        bool UseLink();
        IQuestion Next();
        bool Equals(object obj);

        /// <summary>
        /// The answer value this link compares against, given as a string.
        /// </summary>
        string AnswerValueToEvaluateString { get; }

        /// <summary>
        /// Method to get the set question
        /// </summary>
        /// <returns>Wanted IQuestion</returns>
        IQuestion GetQuestion();
    }
}
