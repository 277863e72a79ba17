using QualaDor.Reporter.Lib.Core.Domain;

namespace QualaDor.Reporter.Lib.Core.Evaluator
{
    /// <summary>
    /// Interface for having an equality condition.
    /// </summary>
    public interface IBaseEquality<T> : IBaseEquality
    {
        /// <summary>
        /// The value of the question itself to perform a validation on.
        /// </summary>
        T AnswerValueToEvaluate { get; set; }

        /// <summary>
        /// A delegate to retieve the value run-time to validate against.
        /// </summary>
        IQuestion<T> QuestionAnswerValueToEvaluate { get; set; }

        /// <summary>
        /// The constant value to validate the value against. Possibly a delegate so the value is always right.
        /// </summary>
        IQuestion<T> QuestionToValidateAnswerAgainst { get; set; }
    }
}
