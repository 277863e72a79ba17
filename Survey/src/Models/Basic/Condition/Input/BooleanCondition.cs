/*
 * Condition comparing a boolean input with an IValue under a BinaryOperator. The factories fill
 * the IValue with either a Constant<bool> or an InputReference.
 */
using Survey.Models.Basic.Condition.Input.Interfaces;

namespace Survey.Models.Basic.Condition.Input
{
    public class
        BooleanCondition : IValueCondition
    {
        public BooleanCondition(string inputId, BinaryOperator booleanOperator, IValue value)
        {
            InputId = inputId;
            BooleanOperator = booleanOperator;
            Value = value;
        }

        public string InputId { get; }

        public BinaryOperator BooleanOperator { get; }

        public IValue Value { get; }
    }
}
