/*
 * Condition on a file input holding a ComparableOperator, an integer Amount and a FileExtension.
 * These are plain fields rather than an IValue, so the condition cannot point at another input's
 * answer.
 */
using Survey.Models.Basic.Condition.Input.Interfaces;

namespace Survey.Models.Basic.Condition.Input
{
    public class FileCondition : IInputCondition, IComparableCondition
    {
        public FileCondition(string inputId, ComparableOperator comparableOperator, int amount, string fileExtension)
        {
            InputId = inputId;
            ComparableOperator = comparableOperator;
            Amount = amount;
            FileExtension = fileExtension;
        }

        public string InputId { get; }

        public ComparableOperator ComparableOperator { get; }

        public int Amount { get; }

        public string FileExtension { get; }
    }
}
