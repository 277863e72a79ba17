using System.Collections.Generic;

namespace QualaDor.Reporter.Lib.Core.Linking
{
    /// <summary>
    /// A link on a list answer: the answer matches when any of the options to evaluate is among
    /// the selected options, compared by the options themselves and not by the list references.
    /// </summary>
    public class MultiAnswerQuestionLinking<T, V> : QuestionLinking<T> where T : IList<V>
    {
        protected override bool ValidateAnswer() =>
            QuestionToValidateAnswerAgainst != null && ValidateSelectedOptions<V>(QuestionToValidateAnswerAgainst.Value, AnswerValueToEvaluate);
    }
}
