/*
 * Checks a multiple-barcode condition by handing the condition, the answer and the full context
 * unchanged to an IValueConditionChecker. Without an injected checker, it builds a
 * ValueConditionChecker around a new MultipleBarcodeChecker, which does the containment comparison
 * by Id and Type. Injecting a different checker replaces that comparison entirely.
 */
using System.Collections.Generic;
using Survey.Models.Advanced.Condition.Input;
using Survey.Models.Advanced.Question.MultipleBarcode;
using Survey.Models.Basic.Condition;
using Survey.Services.Checker.Advanced.MultipleBarcode.Interfaces;
using Survey.Services.Checker.Interfaces;

namespace Survey.Services.Checker.Advanced.MultipleBarcode
{
    public class MultipleBarcodeConditionChecker : IMultipleBarcodeConditionChecker
    {
        private readonly IValueConditionChecker<MultipleBarcodeCondition, IReadOnlyCollection<MultipleBarcodeOption>> _valueConditionChecker;

        public MultipleBarcodeConditionChecker(IValueConditionChecker<MultipleBarcodeCondition, IReadOnlyCollection<MultipleBarcodeOption>> valueConditionChecker = null)
        {
            _valueConditionChecker = valueConditionChecker ??
                                     new ValueConditionChecker<MultipleBarcodeCondition,
                                         IReadOnlyCollection<MultipleBarcodeOption>>(new MultipleBarcodeChecker());
        }

        public bool Check(MultipleBarcodeCondition condition, IReadOnlyCollection<MultipleBarcodeOption> answer, IReadOnlyDictionary<string, object> context)
        {
            return _valueConditionChecker.Check(condition, answer, context);
        }
    }
}
