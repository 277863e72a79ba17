/*
 * Lists the broken rules of a date answer: required but missing, earlier than MinDate, or later
 * than MaxDate. As an iterator it runs nothing until enumerated, and each enumeration repeats
 * every check.
 */
using System.Collections.Generic;
using QualaDor.Reporter.Lib.Core.Domain;

namespace QualaDor.Reporter.Lib.Core.Validation
{
    public class DateQuestionValidator : BaseQuestionValidator<DateQuestion>
    {
        #region Overrides of BaseQuestionValidator<DateQuestion>

        public sealed override IEnumerable<string> BrokenRules(DateQuestion entity)

        {
            if (entity.Obligatory)
            {
                if (entity.Value == null)
                {
                    yield return ("Het veld is verplicht");
                }
            }

            if (entity.MinDate != null)
            {
                // Bounds are inclusive: with MinDate 1 March, an answer of 1 March passes and 28
                // February yields this message. If Value is null, the lifted comparison is false,
                // so only the required check can report it.
                if (entity.Value < entity.MinDate)
                {
                    yield return
                        (string.Format("Het gegeven antwoord is eerder dan de minimaal toegestane datum {0}.",
                                       entity.MinDate.Value));
                }
            }

            if (entity.MaxDate != null)
            {
                if (entity.Value > entity.MaxDate)
                {
                    yield return
                        (string.Format("Het gegeven antwoord is later dan de maximaal toegestane datum {0}",
                                       entity.MaxDate.Value));
                }
            }
        }

        #endregion
    }
}
