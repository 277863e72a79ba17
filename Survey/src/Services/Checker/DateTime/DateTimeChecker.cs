/*
 * Compares a DateTimeOffset answer with a comparison value by boxing both into IComparable and
 * passing them to the comparable checker, a new ComparableChecker unless one is injected.
 */
using System;
using Survey.Models.Basic.Condition.Input;
using Survey.Services.Checker.DateTime.Interface;
using Survey.Services.Checker.Interfaces;

namespace Survey.Services.Checker.DateTime
{
    public class DateTimeChecker : IDateTimeChecker
    {
        private readonly IComparableChecker _comparableChecker;

        public DateTimeChecker(IComparableChecker comparableChecker = null)
        {
            _comparableChecker = comparableChecker ?? new ComparableChecker();
        }

        public bool Check(DateTimeCondition condition, DateTimeOffset answer, DateTimeOffset toCompareWith)
        {
            // DateTimeOffset equality compares instants, so 12:00+01:00 equals 11:00+00:00.
            return _comparableChecker.Check(condition, answer, toCompareWith);
        }
    }
}
