/*
 * Value condition on a number input, compared with a ComparableOperator.
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic.Condition.Input
{
    [ExcludeFromCodeCoverage]
    public class NumberCondition : ValueCondition
    {
        public ComparableOperator ComparableOperator { get; set; }
    }
}
