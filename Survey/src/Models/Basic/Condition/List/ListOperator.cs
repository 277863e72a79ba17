/*
 * Quantifier for list conditions, either All or Any; All is the default value 0.
 */
namespace Survey.Models.Basic.Condition.List
{
    public enum ListOperator
    {
        All,
        Any
    }
}
