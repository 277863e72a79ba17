/*
 * Lists the broken rules of a date-and-time answer: required but missing, before MinDate, or after
 * MaxDate. As an iterator it checks nothing until enumerated, and each enumeration runs the checks
 * again.
 */
using System.Collections.Generic;
using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Evaluator;

namespace QualaDor.Reporter.Lib.Core.Validation
{
    public class DateTimeQuestionValidator : BaseQuestionValidator<DateTimeQuestion>
    {
        #region Overrides of BaseQuestionValidator<DateTimeQuestion>

        public sealed override IEnumerable<string> BrokenRules(DateTimeQuestion entity)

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
                // The comparison uses the full date and time and is inclusive: with MinDate 09:00
                // on a given day, 09:00 that day passes and 08:59 fails. If Value is null, the
                // lifted comparison is false.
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
