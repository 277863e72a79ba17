/*
 * Collects the broken rules of a text answer into a list built at once, unlike the iterator-based
 * validators. An optional blank answer is accepted before any length check runs.
 */
using System.Collections.Generic;
using QualaDor.Reporter.Lib.Core.Domain;

namespace QualaDor.Reporter.Lib.Core.Validation
{
    public class StringQuestionValidator : BaseQuestionValidator<StringQuestion>
    {
        #region Overrides of BaseQuestionValidator<StringQuestion>

        public sealed override IEnumerable<string> BrokenRules(StringQuestion entity)
        {
            var reasons = new List<string>();

            // Return meteen wanneer er niks in gegeven is en deze vraag niet verplicht is.
            if (!entity.Obligatory && string.IsNullOrWhiteSpace(entity.Value))
            {
                return reasons;
            }

            if (entity.Obligatory)
            {
                // The required check uses IsNullOrEmpty instead, so a required answer of spaces
                // passes it and is judged only by the length bounds.
                if (string.IsNullOrEmpty(entity.Value))
                {
                    reasons.Add("Het veld is verplicht");
                }
            }

            // The null guard means a required null answer reports only the required message. An
            // empty string is measured, so Obligatory with MinLength 2 and Value "" yields both
            // messages.
            if (entity.MinLength.HasValue && entity.Value != null)
            {
                if (entity.Value.Length < entity.MinLength.Value)
                {
                    reasons.Add(string.Format("De lengte van het antwoord is korter dan het vereiste {0} karakters ",
                                              entity.MinLength.Value));
                }
            }

            if (entity.MaxLength.HasValue && entity.Value != null)
            {
                if (entity.Value.Length > entity.MaxLength.Value)
                {
                    reasons.Add(string.Format("De lengte van het antwoord is langer dan het vereiste {0} karakters ",
                                              entity.MaxLength.Value));
                }
            }
            return reasons;
        }

        #endregion
    }
}
