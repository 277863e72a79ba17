/*
 * Checks a TimeQuestion's answer against its Obligatory flag and its optional BeginTime and
 * EndTime bounds, yielding one Dutch message per broken rule; because the method is an iterator,
 * no check runs until the caller enumerates the result.
 */
using System.Collections.Generic;
using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Evaluator;

namespace QualaDor.Reporter.Lib.Core.Validation
{
    public class TimeQuestionValidator : BaseQuestionValidator<TimeQuestion>
    {
        #region Overrides of BaseQuestionValidator<TimeQuestion>

        public sealed override IEnumerable<string> BrokenRules(TimeQuestion entity)
        {
            // A null Value fails only when Obligatory is set; the lifted comparisons below give
            // false for it.
            if (entity.Obligatory)
            {
                if (entity.Value == null)
                {
                    yield return ("Het veld is verplicht");
                }
            }

            if (entity.BeginTime != null)
            {
                // The check is strict, so a Value equal to BeginTime passes and only an earlier
                // one fails.
                if (entity.Value < entity.BeginTime)
                {
                    yield return (string.Format("Het gegeven antwoord is langer geleden dan het opgegeven minumum {0}.",
                                                entity.BeginTime.Value));
                }
            }

            if (entity.EndTime != null)
            {
                // The check is strict, so a Value equal to EndTime passes; when BeginTime is later
                // than EndTime, one Value can trigger both messages.
                if (entity.Value > entity.EndTime)
                {
                    yield return (string.Format("Het gegeven antwoord is korter geleden dan het opgegeven minumum {0}",
                                                entity.EndTime.Value));
                }
            }
        }

        #endregion
    }
}
