/*
 * Joins child conditions under one ListOperator. Because the children are ICondition, a
 * ListCondition can contain further lists and so nest.
 */
using System.Collections.Generic;

namespace Survey.Models.Basic.Condition.List
{
    public class ListCondition : ICondition
    {
        public ListCondition(ListOperator listOperator, IReadOnlyCollection<ICondition> conditions)
        {
            ListOperator = listOperator;
            Conditions = conditions;
        }

        public ListOperator ListOperator { get; }

        public IReadOnlyCollection<ICondition> Conditions { get; }
    }
}
