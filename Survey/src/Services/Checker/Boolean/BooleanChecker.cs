/*
 * Compares a boolean answer with the comparison value by the condition's operator: Equal and
 * NotEqual map to == and !=, and any other operator yields false.
 */
using Survey.Models.Basic.Condition;
using Survey.Models.Basic.Condition.Input;
using Survey.Services.Checker.Boolean.Interfaces;

namespace Survey.Services.Checker.Boolean
{
    public class BooleanChecker : IBooleanChecker
    {
        public bool Check(BooleanCondition condition, bool answer, bool toCompareWith)
        {
            return condition.BooleanOperator switch
            {
                BinaryOperator.NotEqual => answer != toCompareWith,
                BinaryOperator.Equal => answer == toCompareWith,
                _ => false
            };
        }
    }
}
