/*
 * Combines nested conditions, including other lists, with a ListOperator.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic.Condition.List
{
    [ExcludeFromCodeCoverage]
    public class ListCondition : Condition
    {
        public ListOperator ListOperator { get; set; }

        public List<Condition> Conditions { get; set; }
    }
}
