using Survey.Models.Basic.Condition;
using Survey.Models.Basic.Condition.Input.Interfaces;

namespace Survey.Models.Advanced.Condition.Input
{
    /// <summary>
    /// Compares a barcode answer with a constant or with another input's answer.
    /// </summary>
    public class BarcodeCondition : IValueCondition
    {
        public BarcodeCondition(string inputId, BinaryOperator barcodeOperator, IValue value)
        {
            InputId = inputId;
            BarcodeOperator = barcodeOperator;
            Value = value;
        }

        public string InputId { get; }

        public BinaryOperator BarcodeOperator { get; }

        public IValue Value { get; }
    }
}
