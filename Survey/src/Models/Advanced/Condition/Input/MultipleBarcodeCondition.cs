using Survey.Models.Basic.Condition;
using Survey.Models.Basic.Condition.Input.Interfaces;

namespace Survey.Models.Advanced.Condition.Input
{
    /// <summary>
    /// Tests whether a multi-barcode answer contains, or does not contain, a set of options given
    /// as a constant or by another input's answer.
    /// </summary>
    public class MultipleBarcodeCondition : IValueCondition
    {
        public MultipleBarcodeCondition(string inputId, ContainmentOperator @operator, IValue value)
        {
            InputId = inputId;
            Operator = @operator;
            Value = value;
        }

        public string InputId { get; }

        public ContainmentOperator Operator { get; }

        public IValue Value { get; }
    }
}
