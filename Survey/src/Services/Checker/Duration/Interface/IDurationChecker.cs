/*
 * Decides a duration condition from two TimeSpan values: the answer and the one it is compared
 * with.
 */
using System;
using Survey.Models.Basic.Condition.Input;

namespace Survey.Services.Checker.Duration.Interface
{
    public interface IDurationChecker
    {
        bool Check(
            DurationCondition condition,
            TimeSpan answer,
            TimeSpan toCompareWith);
    }
}
