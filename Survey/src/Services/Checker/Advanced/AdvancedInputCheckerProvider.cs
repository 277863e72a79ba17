/*
 * Bundles the barcode and multiple-barcode condition checkers into one provider that callers read
 * through its two properties.
 */
using Survey.Services.Checker.Advanced.Barcode;
using Survey.Services.Checker.Advanced.Barcode.Interfaces;
using Survey.Services.Checker.Advanced.Interfaces;
using Survey.Services.Checker.Advanced.MultipleBarcode;
using Survey.Services.Checker.Advanced.MultipleBarcode.Interfaces;

namespace Survey.Services.Checker.Advanced
{
    public class AdvancedInputCheckerProvider : IAdvancedInputCheckerProvider
    {
        public AdvancedInputCheckerProvider(IBarcodeConditionChecker barcodeConditionChecker = null,
            IMultipleBarcodeConditionChecker multipleBarcodeConditionChecker = null)
        {
            // Each argument left null is replaced by a new default checker, so a test can inject
            // one checker and keep the default for the other.
            BarcodeConditionChecker = barcodeConditionChecker ?? new BarcodeConditionChecker();
            MultipleBarcodeConditionChecker = multipleBarcodeConditionChecker ?? new MultipleBarcodeConditionChecker();
        }

        public IBarcodeConditionChecker BarcodeConditionChecker { get; }
        public IMultipleBarcodeConditionChecker MultipleBarcodeConditionChecker { get; }
    }
}
