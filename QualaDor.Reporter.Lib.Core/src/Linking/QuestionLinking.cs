using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Evaluator;

namespace QualaDor.Reporter.Lib.Core.Linking
{
    /// <summary>
    /// A link to LinkedQuestion that is taken when the answer of QuestionToValidateAnswerAgainst
    /// compares to AnswerValueToEvaluate under EqualityMode.
    /// </summary>
    public class QuestionLinking<T> : BaseEquality<T>, ILinking
    {
        public IQuestion LinkedQuestion { get; set; }

        /// <summary>
        /// Why the link is taken, in words, e.g. "Aantal geladen is gelijk aan 0".
        /// </summary>
        public string LinkedReason { get; set; }

        public bool UseLink()
        {
            return ValidateAnswer();
        }

        public IQuestion Next()
        {
            return LinkedQuestion;
        }

        public IQuestion GetQuestion()
        {
            return LinkedQuestion;
        }
    }
}
