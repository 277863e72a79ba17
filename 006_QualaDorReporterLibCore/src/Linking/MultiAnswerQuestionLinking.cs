using System.Collections.Generic;
using System.Linq;

using QualaDor.Reporter.Lib.Core.Evaluator;

namespace QualaDor.Reporter.Lib.Core.Linking
{
    /// <summary>
    /// A link on a list answer: the answer matches when any of the options to evaluate is among
    /// the selected options, compared by the options themselves and not by the list references.
    /// </summary>
    public class MultiAnswerQuestionLinking<T, V> : QuestionLinking<T> where T : IList<V>
    {
        protected override bool ValidateAnswer()
        {
            if (QuestionToValidateAnswerAgainst == null || QuestionToValidateAnswerAgainst.Value == null || AnswerValueToEvaluate == null)
                return false;
            var selected = QuestionToValidateAnswerAgainst.Value;
            var matches = AnswerValueToEvaluate.Any(selected.Contains);
            return EqualityMode == EqualityEnum.Equal ? matches : !matches;
        }
    }
}
