/*
 * Operators for equality, ordering and containment conditions; in each enum the negative member
 * comes first, so it is the default value 0.
 */
namespace Survey.Models.Basic.Condition
{
    public enum BinaryOperator
    {
        NotEqual,
        Equal
    }

    public enum ComparableOperator
    {
        NotEqual,
        Less,
        LessOrEqual,
        Equal,
        GreaterOrEqual,
        Greater
    }

    public enum ContainmentOperator
    {
        NotContains,
        Contains
    }
}
