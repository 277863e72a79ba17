/*
 * Operand holding a literal of any type TValue.
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic.Condition.Input.Value
{
    [ExcludeFromCodeCoverage]
    public class Constant<TValue> : Value
    {
        public TValue Value { get; set; }
    }
}
