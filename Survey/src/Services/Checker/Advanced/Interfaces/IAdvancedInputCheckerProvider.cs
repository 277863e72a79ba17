/*
 * Hands out the checkers for barcode and multiple-barcode conditions, kept apart from
 * IInputCheckerProvider, which covers the basic input kinds.
 */
using Survey.Services.Checker.Advanced.Barcode.Interfaces;
using Survey.Services.Checker.Advanced.MultipleBarcode.Interfaces;

namespace Survey.Services.Checker.Advanced.Interfaces
{
    public interface IAdvancedInputCheckerProvider
    {
        IBarcodeConditionChecker BarcodeConditionChecker { get; }

        IMultipleBarcodeConditionChecker MultipleBarcodeConditionChecker { get; }
    }
}
