/*
 * Wraps a literal of any type as an IValue, the literal side of a value condition.
 */
using Survey.Models.Basic.Condition.Input.Interfaces;

namespace Survey.Models.Basic.Condition.Input
{
    public class Constant<TValue> : IValue
    {
        public Constant(TValue value)
        {
            Value = value;
        }

        public TValue Value { get; }
    }
}
