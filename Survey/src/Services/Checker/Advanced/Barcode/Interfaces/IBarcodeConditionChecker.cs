using Survey.Models.Advanced.Condition.Input;
using Survey.Services.Checker.Interfaces;

namespace Survey.Services.Checker.Advanced.Barcode.Interfaces
{
    /// <summary>
    /// Checks a barcode condition against a string answer, resolving the compared value from the
    /// context.
    /// </summary>
    public interface IBarcodeConditionChecker : IValueConditionChecker<BarcodeCondition, string>
    {
    }
}
