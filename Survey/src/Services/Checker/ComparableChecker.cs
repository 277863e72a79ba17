/*
 * Applies an equality or ordering operator to two IComparable values; the date-time, duration,
 * number and file checkers here all delegate to it, and an unknown operator yields false.
 */
using System;
using Survey.Models.Basic.Condition;
using Survey.Models.Basic.Condition.Input.Interfaces;
using Survey.Services.Checker.Interfaces;

namespace Survey.Services.Checker
{
    public class ComparableChecker : IComparableChecker
    {
        private const int Less = -1;
        private const int Equal = 0;
        private const int Greater = 1;

        public bool Check(IComparableCondition condition, IComparable answer, IComparable toCompareWith)
        {
            switch (condition.ComparableOperator)
            {
                // Equality uses Equals rather than CompareTo, and answer must not be null because
                // every branch calls a method on it.
                case ComparableOperator.NotEqual: return !answer.Equals(toCompareWith);
                case ComparableOperator.Less: return answer.CompareTo(toCompareWith) == Less;
                case ComparableOperator.LessOrEqual:
                    // LessOrEqual accepts either outcome; for example answer 3 against 5 gives
                    // Less and returns true.
                    return answer.CompareTo(toCompareWith) == Less || answer.CompareTo(toCompareWith) == Equal;
                case ComparableOperator.Equal: return answer.Equals(toCompareWith);
                case ComparableOperator.GreaterOrEqual:
                    return answer.CompareTo(toCompareWith) == Greater || answer.CompareTo(toCompareWith) == Equal;
                case ComparableOperator.Greater: return answer.CompareTo(toCompareWith) == Greater;
                default: return false;
            }
        }
    }
}
