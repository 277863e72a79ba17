/*
 * Lists the broken rules of a whole-number answer: required but missing, below MinValue, or above
 * MaxValue. As an iterator it runs its checks only when enumerated.
 */
using System.Collections.Generic;
using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Evaluator;

namespace QualaDor.Reporter.Lib.Core.Validation
{
    public class IntegerQuestionValidator : BaseQuestionValidator<IntegerQuestion>
    {
        #region Overrides of BaseQuestionValidator<IntegerQuestion>

        public sealed override IEnumerable<string> BrokenRules(IntegerQuestion entity)
        {
            if (entity.Obligatory)
            {
                if (entity.Value == null)
                {
                    yield return ("Het veld is verplicht");
                }
            }

            if (entity.MinValue != null)
            {
                // Both bounds are inclusive: with MinValue 5 and MaxValue 10, an answer of 3
                // yields the smaller message, 12 the greater one, and 5 or 10 pass. If Value is
                // null, both comparisons are false.
                if (entity.Value < entity.MinValue)
                {
                    yield return (string.Format("Het gegeven antwoord is kleiner dan de vereiste {0}.",
                                                entity.MinValue.Value));
                }
            }

            if (entity.MaxValue != null)
            {
                if (entity.Value > entity.MaxValue)
                {
                    yield return (string.Format("Het gegeven antwoord is groter dan de vereiste {0}.",
                                                entity.MaxValue.Value));
                }
            }
        }

        #endregion
    }
}
