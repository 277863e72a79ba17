/*
 * An input condition that also carries the value to compare the answer against.
 */
namespace Survey.Models.Basic.Condition.Input.Interfaces
{
    public interface IValueCondition : IInputCondition
    {
        IValue Value { get; }
    }
}
