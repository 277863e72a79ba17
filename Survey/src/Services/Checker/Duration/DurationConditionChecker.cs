/*
 * Forwards a duration answer and the answer context to the value condition checker, which takes
 * the comparison value from a constant or a referenced input and returns false when that input
 * holds no TimeSpan.
 */
using System.Collections.Generic;
using Survey.Models.Basic.Condition.Input;
using Survey.Services.Checker.Interfaces;

namespace Survey.Services.Checker.Duration
{
    public class DurationConditionChecker : IDurationConditionChecker
    {
        private readonly IValueConditionChecker _valueConditionChecker;

        public DurationConditionChecker(IValueConditionChecker valueConditionChecker = null)
        {
            _valueConditionChecker = valueConditionChecker ?? new ValueConditionChecker();
        }

        public bool Check(DurationCondition condition, System.TimeSpan answer,
                IReadOnlyDictionary<string, object> context)
        {
            return _valueConditionChecker.CheckDuration(condition, answer, context);
        }
    }
}
