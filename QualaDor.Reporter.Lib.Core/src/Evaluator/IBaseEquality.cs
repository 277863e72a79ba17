using QualaDor.Reporter.Lib.Core.Domain;

namespace QualaDor.Reporter.Lib.Core.Evaluator
{
    /// <summary>
    /// Base interface for having an equality condition.
    /// </summary>
    public interface IBaseEquality
    {
        /// <summary>
        /// Defines the equality mode: equal, smaller or not equal.
        /// </summary>
        EqualityEnum EqualityMode { get; set; }

        /// <summary>
        /// Non typed version of the QuestionToValidateAnswerAgainst.
        /// </summary>
        IQuestion UntypedQuestionToValidateAnswerAgainst { get; }
    }
}
