/*
 * Input condition that also holds an operand, such as a constant or an input reference.
 */
using Courier.Dto.Survey.Basic.Condition.Input.Value;

namespace Courier.Dto.Survey.Basic.Condition.Input
{
    public class ValueCondition : InputCondition
    {
        public Value.Value Value { get; set; }
    }
}
