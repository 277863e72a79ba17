/*
 * Decides a date-time condition from two DateTimeOffset values: the answer and the one it is
 * compared with.
 */
using System;
using Survey.Models.Basic.Condition.Input;

namespace Survey.Services.Checker.DateTime.Interface
{
    public interface IDateTimeChecker
    {
        bool Check(
            DateTimeCondition condition,
            DateTimeOffset    answer,
            DateTimeOffset    toCompareWith);
    }
}
