/*
 * Condition that checks a barcode input against an operand using a binary operator.
 */
using System.Diagnostics.CodeAnalysis;
using Courier.Dto.Survey.Basic.Condition.Input;

namespace Courier.Dto.Survey.Basic.Condition.Advanced
{
    [ExcludeFromCodeCoverage]
    public class BarcodeCondition : ValueCondition
    {
        public BinaryOperator BarcodeOperator { get; set; }
    }
}
