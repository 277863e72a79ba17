/*
 * Adapts the boolean checker interface to the shared value condition checker, which takes the
 * comparison value from a constant or from another answer in the context and then applies the
 * operator.
 */
using System.Collections.Generic;
using Survey.Models.Basic.Condition.Input;
using Survey.Services.Checker.Interfaces;

namespace Survey.Services.Checker.Boolean
{
    public class BooleanConditionChecker : IBooleanConditionChecker
    {
        private readonly IValueConditionChecker _valueConditionChecker;

        public BooleanConditionChecker(IValueConditionChecker valueConditionChecker = null)
        {
            _valueConditionChecker = valueConditionChecker ?? new ValueConditionChecker();
        }

        public bool Check(BooleanCondition condition, bool answer, IReadOnlyDictionary<string, object> context)
        {
            return _valueConditionChecker.CheckBoolean(condition, answer, context);
        }
    }
}
