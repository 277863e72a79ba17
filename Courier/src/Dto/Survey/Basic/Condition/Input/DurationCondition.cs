/*
 * Value condition on a duration input, compared with a ComparableOperator.
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic.Condition.Input
{
    [ExcludeFromCodeCoverage]
    public class DurationCondition : ValueCondition
    {
        public ComparableOperator ComparableOperator { get; set; }
    }
}
