/*
 * Gives the ordering operator that a comparison condition applies.
 */
namespace Survey.Models.Basic.Condition.Input.Interfaces
{
    public interface IComparableCondition
    {
        ComparableOperator ComparableOperator { get; }
    }
}
