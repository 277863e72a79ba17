/*
 * Compares a date-time input against an IValue under a ComparableOperator. The factories supply
 * either a Constant<DateTimeOffset> or an InputReference.
 */
using Survey.Models.Basic.Condition.Input.Interfaces;

namespace Survey.Models.Basic.Condition.Input
{
    public class DateTimeCondition : IValueCondition, IComparableCondition
    {
        public DateTimeCondition(string inputId, ComparableOperator comparableOperator, IValue value)
        {
            InputId = inputId;
            ComparableOperator = comparableOperator;
            Value = value;
        }

        public string InputId { get; }

        public ComparableOperator ComparableOperator { get; }

        public IValue Value { get; }
    }
}
