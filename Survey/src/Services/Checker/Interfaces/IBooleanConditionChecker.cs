/*
 * Decides a boolean condition for an answer, taking a string-keyed context in place of an explicit
 * comparison value.
 */
using System.Collections.Generic;
using Survey.Models.Basic.Condition.Input;

namespace Survey.Services.Checker.Interfaces
{
    public interface IBooleanConditionChecker
    {
        bool Check(
            BooleanCondition condition,
            bool             answer,
            IReadOnlyDictionary<string, object> context);
    }
}
