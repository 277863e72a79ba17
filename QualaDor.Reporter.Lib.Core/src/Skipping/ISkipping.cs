using QualaDor.Reporter.Lib.Core.Evaluator;

namespace QualaDor.Reporter.Lib.Core.Skipping
{
    /// <summary>
    /// One condition for skipping. It compares an answer using the equality rules it inherits.
    /// </summary>
    public interface ISkipping : IBaseEquality
    {
        /// <summary>
        /// Bases on the EqualityEnum and the AnswerValueToEvaluate this Skippingpredicate will decide if a question needs to be
        /// skipped.
        /// </summary>
        /// <returns><see langword="true"/> if the Question should be skipped; <see langword="false"/> otherwise.</returns>
        bool Skip();
    }
}
