/*
 * Decides an input condition from the string-keyed context alone, with no separate answer
 * argument.
 */
using System.Collections.Generic;
using Survey.Models.Basic.Condition.Input.Interfaces;

namespace Survey.Services.Checker.Interfaces
{
    public interface IInputConditionChecker
    {
        bool Check(
            IInputCondition condition,
            IReadOnlyDictionary<string, object> context);
    }
}
