/*
 * Checks whether a multiple-choice answer includes a given option, matched by id.
 */
using System.Collections.Generic;
using System.Linq;
using Survey.Models.Basic.Condition;
using Survey.Models.Basic.Condition.Input.MultipleChoice;
using Survey.Models.Basic.Question;
using Survey.Services.Checker.Interfaces;

namespace Survey.Services.Checker
{
    public class MultipleChoiceConditionChecker : IMultipleChoiceConditionChecker
    {
        public bool Check(MultipleChoiceCondition condition, IReadOnlyCollection<MultipleChoiceOption> answer)
        {
            var optionId = condition.MultipleChoiceOptionId;

            // A null answer means nothing was chosen: NotContains is then true and Contains false,
            // the same as for an empty collection, since All is true and Any false on no items.
            return condition.MultipleChoiceOperator switch
            {
                ContainmentOperator.NotContains => answer == null ||
                                                   answer.All(option => option.Id != optionId),
                ContainmentOperator.Contains => answer != null &&
                                                answer.Any(option => option.Id == optionId),
                _ => false
            };
        }
    }
}
