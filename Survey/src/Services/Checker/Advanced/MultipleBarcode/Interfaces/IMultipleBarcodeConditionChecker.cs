using System.Collections.Generic;
using Survey.Models.Advanced.Condition.Input;
using Survey.Models.Advanced.Question.MultipleBarcode;
using Survey.Services.Checker.Interfaces;

namespace Survey.Services.Checker.Advanced.MultipleBarcode.Interfaces
{
    /// <summary>
    /// Checks a multi-barcode condition against the scanned options, resolving the compared set
    /// from the context.
    /// </summary>
    public interface IMultipleBarcodeConditionChecker :
        IValueConditionChecker<MultipleBarcodeCondition, IReadOnlyCollection<MultipleBarcodeOption>>
    {
    }
}
