/*
 * Two ways to check value conditions against a context. The non-generic interface has one method
 * per value type plus a generic Check that delegates to a caller-supplied IValueChecker. The
 * generic interface fixes a single condition type and answer type.
 */
using System;
using System.Collections.Generic;
using Survey.Models.Basic.Condition.Input;
using Survey.Models.Basic.Condition.Input.Interfaces;

namespace Survey.Services.Checker.Interfaces
{
    public interface IValueConditionChecker
    {
        bool CheckBoolean(BooleanCondition condition, bool answer, IReadOnlyDictionary<string, object> context);

        bool CheckDateTime(DateTimeCondition condition, DateTimeOffset answer, IReadOnlyDictionary<string, object> context);

        bool CheckDuration(DurationCondition condition, TimeSpan answer, IReadOnlyDictionary<string, object> context);

        bool CheckNumber(NumberCondition condition, double answer, IReadOnlyDictionary<string, object> context);

        /// <summary>
        /// The class constraint on TType rules out value types, so bool, DateTimeOffset, TimeSpan
        /// and double answers go through the typed methods above instead.
        /// </summary>
        bool Check<TValueCondition, TType>(
            IValueChecker<TValueCondition, TType> valueChecker,
            TValueCondition condition,
            TType answer,
            IReadOnlyDictionary<string, object> context)
            where TValueCondition : IValueCondition
            where TType : class;
    }

    /// <summary>
    /// The in parameters let a checker written for a base condition or answer type stand in for a
    /// derived one.
    /// </summary>
    public interface IValueConditionChecker<in TValueCondition, in TType>
        where TValueCondition : IValueCondition
        where TType : class
    {
        bool Check(TValueCondition condition, TType answer, IReadOnlyDictionary<string, object> context);
    }
}
