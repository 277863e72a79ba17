/*
 * Routes a barcode or multiple-barcode input condition to the matching checker from an
 * IAdvancedInputCheckerProvider. It first looks up the input's answer in the context by the
 * condition's input id. When no provider is injected, one built with two null arguments is used.
 */
using System.Collections.Generic;
using System.Reactive;
using Survey.Models.Advanced.Condition.Input;
using Survey.Models.Advanced.Question.MultipleBarcode;
using Survey.Models.Basic.Condition.Input.Interfaces;
using Survey.Services.Checker.Advanced.Interfaces;
using Survey.Services.Checker.Interfaces;

namespace Survey.Services.Checker.Advanced
{
    public class AdvancedInputConditionChecker : IInputConditionChecker
    {
        private readonly IAdvancedInputCheckerProvider _advancedInputCheckerProvider;

        public AdvancedInputConditionChecker(IAdvancedInputCheckerProvider advancedInputCheckerProvider = null)
        {
            _advancedInputCheckerProvider = advancedInputCheckerProvider ??
                                            new AdvancedInputCheckerProvider(null, null);
        }

        public bool Check(IInputCondition condition, IReadOnlyDictionary<string, object> context)
        {
            // The dictionary indexer throws KeyNotFoundException when the context has no entry for
            // the input id, before any type is examined.
            object result = context[condition.InputId];
            switch (condition)
            {
                case BarcodeCondition barcodeCondition:
                    // as yields null when the stored answer has another type, so the checker
                    // receives null instead of an exception being thrown.
                    return _advancedInputCheckerProvider.BarcodeConditionChecker.Check(barcodeCondition,
                        result as string, context);
                case MultipleBarcodeCondition multipleBarcodeOption:
                    return _advancedInputCheckerProvider.MultipleBarcodeConditionChecker.Check(multipleBarcodeOption,
                        result as IReadOnlyCollection<MultipleBarcodeOption>, context);
                // Any other input condition type counts as not met.
                default: return false;
            }
        }
    }
}
