/*
 * Value condition on a date-time input, compared with a ComparableOperator.
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic.Condition.Input
{
    [ExcludeFromCodeCoverage]
    public class DateTimeCondition : ValueCondition
    {
        public ComparableOperator ComparableOperator { get; set; }
    }
}
