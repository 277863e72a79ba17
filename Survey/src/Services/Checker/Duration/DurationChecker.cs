/*
 * Compares a TimeSpan answer with a comparison value through the comparable checker, a new
 * ComparableChecker when none is injected; the duration condition supplies the operator.
 */
using Survey.Models.Basic.Condition.Input;
using Survey.Services.Checker.Duration.Interface;
using Survey.Services.Checker.Interfaces;

namespace Survey.Services.Checker.Duration
{
    public class DurationChecker : IDurationChecker
    {
        private readonly IComparableChecker _comparableChecker;

        public DurationChecker(IComparableChecker comparableChecker = null)
        {
            _comparableChecker = comparableChecker ?? new ComparableChecker();
        }

        public bool Check(DurationCondition condition, System.TimeSpan answer, System.TimeSpan toCompareWith)
        {
            return _comparableChecker.Check(condition, answer, toCompareWith);
        }
    }
}
