/*
 * Value condition on a boolean input, compared with a binary operator.
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic.Condition.Input.Boolean
{
    [ExcludeFromCodeCoverage]
    public class BooleanCondition : ValueCondition
    {
        public BinaryOperator BooleanOperator { get; set; }
    }
}
