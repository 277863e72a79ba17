/*
 * Decides a number condition from a double answer and a double comparison value.
 */
using Survey.Models.Basic.Condition.Input;

namespace Survey.Services.Checker.Number.Interfaces
{
    public interface INumberChecker
    {
        bool Check(NumberCondition condition, double answer, double toCompareWith);
    }
}
