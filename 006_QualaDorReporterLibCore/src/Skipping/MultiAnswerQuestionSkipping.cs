using System.Collections.Generic;
using System.Linq;
using QualaDor.Reporter.Lib.Core.Evaluator;

namespace QualaDor.Reporter.Lib.Core.Skipping
{
    /// <summary>
    /// A skipping on a list answer: like MultiAnswerQuestionLinking, the answer matches when any of
    /// the options to evaluate is among the selected options, not when the lists are the same.
    /// </summary>
    public class MultiAnswerQuestionSkipping<T,V> : QuestionSkipping<T> where T : IList<V>
    {
        protected override bool ValidateAnswer()
        {
            if (QuestionToValidateAnswerAgainst == null || QuestionToValidateAnswerAgainst.Value == null || AnswerValueToEvaluate == null)
                return false;
            var matches = AnswerValueToEvaluate.Any(QuestionToValidateAnswerAgainst.Value.Contains);
            return EqualityMode == EqualityEnum.Equal ? matches : !matches;
        }
    }
}
