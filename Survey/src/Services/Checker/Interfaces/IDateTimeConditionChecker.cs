/*
 * Decides a date-time condition for a DateTimeOffset answer, taking a read-only string-keyed
 * context instead of an explicit comparison value.
 */
using System;
using System.Collections.Generic;
using Survey.Models.Basic.Condition.Input;

namespace Survey.Services.Checker.Interfaces
{
    public interface IDateTimeConditionChecker
    {
        bool Check(
            DateTimeCondition condition,
            DateTimeOffset    answer,
            IReadOnlyDictionary<string, object> context);
    }
}
