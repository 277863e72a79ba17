/*
 * Forwards a date-time answer and the answer context to the value condition checker, which takes
 * the comparison value from a constant or from a referenced input and returns false when that
 * input holds no DateTimeOffset.
 */
using System;
using System.Collections.Generic;
using Survey.Models.Basic.Condition.Input;
using Survey.Services.Checker.Interfaces;

namespace Survey.Services.Checker.DateTime
{
    public class DateTimeConditionChecker : IDateTimeConditionChecker
    {
        private readonly IValueConditionChecker _valueConditionChecker;

        public DateTimeConditionChecker(IValueConditionChecker valueConditionChecker = null)
        {
            _valueConditionChecker = valueConditionChecker ?? new ValueConditionChecker();
        }

        public bool Check(DateTimeCondition condition, DateTimeOffset answer,
                IReadOnlyDictionary<string, object> context)
        {
            return _valueConditionChecker.CheckDateTime(condition, answer, context);
        }
    }
}
