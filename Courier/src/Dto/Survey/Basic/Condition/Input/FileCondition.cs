/*
 * Condition on a file input that compares a file amount using a ComparableOperator and also names
 * a file extension; it holds no operand.
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic.Condition.Input
{
    [ExcludeFromCodeCoverage]
    public class FileCondition : InputCondition
    {
        public ComparableOperator ComparableOperator { get; set; }

        public int Amount { get; set; }

        public string FileExtension { get; set; }
    }
}
