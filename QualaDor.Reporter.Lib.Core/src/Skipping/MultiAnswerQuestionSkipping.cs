using System.Collections.Generic;

namespace QualaDor.Reporter.Lib.Core.Skipping
{
    /// <summary>
    /// A skipping on a list answer: like MultiAnswerQuestionLinking, the answer matches when any of
    /// the options to evaluate is among the selected options, not when the lists are the same.
    /// </summary>
    public class MultiAnswerQuestionSkipping<T,V> : QuestionSkipping<T> where T : IList<V>
    {
        protected override bool ValidateAnswer() =>
            QuestionToValidateAnswerAgainst != null && ValidateSelectedOptions<V>(QuestionToValidateAnswerAgainst.Value, AnswerValueToEvaluate);
    }
}
