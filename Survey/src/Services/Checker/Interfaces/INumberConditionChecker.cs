/*
 * Decides a number condition for a double answer, taking a read-only string-keyed context instead
 * of an explicit comparison value.
 */
using System.Collections.Generic;
using Survey.Models.Basic.Condition.Input;

namespace Survey.Services.Checker.Interfaces
{
    public interface INumberConditionChecker
    {
        bool Check(
            NumberCondition condition,
            double          answer,
            IReadOnlyDictionary<string, object> context);
    }
}
