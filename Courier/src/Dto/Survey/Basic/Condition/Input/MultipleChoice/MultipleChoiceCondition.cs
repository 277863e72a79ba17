/*
 * Condition on a multiple-choice input that tests one option id with a ContainmentOperator.
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic.Condition.Input.MultipleChoice
{
    [ExcludeFromCodeCoverage]
    public class MultipleChoiceCondition : InputCondition
    {
        public ContainmentOperator MultipleChoiceOperator { get; set; }

        public string MultipleChoiceOptionId { get; set; }
    }
}
