/*
 * Decides a duration condition for a TimeSpan answer, taking a read-only string-keyed context
 * instead of an explicit comparison value.
 */
using System;
using System.Collections.Generic;
using Survey.Models.Basic.Condition.Input;

namespace Survey.Services.Checker.Interfaces
{
    public interface IDurationConditionChecker
    {
        bool Check(
            DurationCondition condition,
            TimeSpan answer,
            IReadOnlyDictionary<string, object> context);
    }
}
