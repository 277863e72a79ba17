/*
 * Condition on a drawing input, tested with a DrawingOperator; it holds no comparison operand.
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic.Condition.Input.Drawing
{
    [ExcludeFromCodeCoverage]
    public class DrawingCondition : InputCondition
    {
        public DrawingOperator DrawingOperator { get; set; }
    }
}
