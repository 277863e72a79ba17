/*
 * Forwards a number answer and the answer context to the value condition checker, which takes the
 * comparison value from a constant or a referenced input and returns false unless that input holds
 * a double.
 */
using System.Collections.Generic;
using Survey.Models.Basic.Condition.Input;
using Survey.Services.Checker.Interfaces;

namespace Survey.Services.Checker.Number
{
    public class NumberConditionChecker : INumberConditionChecker
    {
        private readonly IValueConditionChecker _valueConditionChecker;

        public NumberConditionChecker(IValueConditionChecker valueConditionChecker = null)
        {
            _valueConditionChecker = valueConditionChecker ?? new ValueConditionChecker();
        }

        public bool Check(NumberCondition condition, double answer, IReadOnlyDictionary<string, object> context)
        {
            return _valueConditionChecker.CheckNumber(condition, answer, context);
        }
    }
}
