/*
 * Decides a boolean condition from the answer and an explicit value to compare it with, without
 * any context.
 */
using Survey.Models.Basic.Condition.Input;

namespace Survey.Services.Checker.Boolean.Interfaces
{
    public interface IBooleanChecker
    {
        bool Check(
            BooleanCondition condition,
            bool             answer,
            bool             toCompareWith);
    }
}
