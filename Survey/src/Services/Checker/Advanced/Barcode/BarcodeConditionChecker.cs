/*
 * Checks a barcode condition against a string answer by forwarding it to a value-condition
 * checker, either one that is injected or one built from a BarcodeChecker.
 */
using System.Collections.Generic;
using Survey.Models.Advanced.Condition.Input;
using Survey.Services.Checker.Advanced.Barcode.Interfaces;
using Survey.Services.Checker.Interfaces;

namespace Survey.Services.Checker.Advanced.Barcode
{
    public class BarcodeConditionChecker : IBarcodeConditionChecker, IValueConditionChecker<BarcodeCondition, string>
    {
        private readonly IValueConditionChecker<BarcodeCondition, string> _valueConditionChecker;

        public BarcodeConditionChecker(
            IValueConditionChecker<BarcodeCondition, string> valueConditionChecker = null)
        {
            // Omitting the argument or passing null selects the built-in checker, so the field is
            // never null after construction.
            _valueConditionChecker = valueConditionChecker ??
                                     new ValueConditionChecker<BarcodeCondition, string>(new BarcodeChecker());
        }

        public bool Check(BarcodeCondition condition, string answer, IReadOnlyDictionary<string, object> context)
        {
            // All three arguments are passed through unchanged, and the delegate's result is
            // returned as is.
            return _valueConditionChecker.Check(condition, answer, context);
        }
    }
}
