/*
 * Compares a double answer with a comparison value through the comparable checker, a new
 * ComparableChecker when none is injected; the number condition supplies the operator, and an
 * unknown operator gives false.
 */
using Survey.Models.Basic.Condition.Input;
using Survey.Services.Checker.Interfaces;
using Survey.Services.Checker.Number.Interfaces;

namespace Survey.Services.Checker.Number
{
    public class NumberChecker : INumberChecker
    {
        private readonly IComparableChecker _comparableChecker;

        public NumberChecker(IComparableChecker comparableChecker = null)
        {
            _comparableChecker = comparableChecker ?? new ComparableChecker();
        }

        public bool Check(NumberCondition condition, double answer, double toCompareWith)
        {
            return _comparableChecker.Check(condition, answer, toCompareWith);
        }
    }
}
