/*
 * Checks how many options a choice answer has selected, depending on whether it is required and
 * whether multiple selection is allowed. With multiple selection allowed, only the
 * required-but-empty rule applies.
 */
using System.Collections.Generic;
using QualaDor.Reporter.Lib.Core.Domain;

namespace QualaDor.Reporter.Lib.Core.Validation
{
    public class MultipleChoiceValidator : BaseQuestionValidator<MultipleChoiceQuestion>
    {
        #region Overrides of BaseQuestionValidator<MultipleChoiceQuestion>

        public override IEnumerable<string> BrokenRules(MultipleChoiceQuestion entity)
        {
            if (entity.Obligatory && entity.Value.Count == 0)
            {
                yield return ("Er dient minimaal een antwoord te worden gegeven.");
                // Stopping here means an empty required answer reports only this message, not also
                // the exactly-one rule below.
                yield break;
            }
            
            // Count is at least 2 here, since 0 has already returned. For example, a required
            // single-select question with two options ticked gets this message.
            if (entity.Obligatory && !entity.AllowMultipleSelect && entity.Value.Count != 1)
            {
                yield return ("Voor deze vraag dient 1 antwoord worden gegeven.");
            }

            if (!entity.Obligatory && !entity.AllowMultipleSelect && entity.Value.Count > 1)
            {
                yield return ("Voor deze vraag mag maximaal 1 antwoord worden gegeven.");
            }
        }
        #endregion
    }
}
