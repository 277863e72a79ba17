/*
 * Tests whether a multiple-choice input contains, or does not contain, one option id, as chosen by
 * the ContainmentOperator. Page builds these with Contains from its conditionalPages map.
 */
using Survey.Models.Basic.Condition.Input.Interfaces;

namespace Survey.Models.Basic.Condition.Input.MultipleChoice
{
    public class MultipleChoiceCondition : IInputCondition
    {
        public MultipleChoiceCondition(string inputId, ContainmentOperator multipleChoiceOperator, string multipleChoiceOptionId)
        {
            InputId = inputId;
            MultipleChoiceOperator = multipleChoiceOperator;
            MultipleChoiceOptionId = multipleChoiceOptionId;
        }

        public string InputId { get; }

        public ContainmentOperator MultipleChoiceOperator { get; }

        public string MultipleChoiceOptionId { get; }
    }
}
