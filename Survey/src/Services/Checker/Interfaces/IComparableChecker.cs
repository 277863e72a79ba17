/*
 * Applies a condition's ordering operator to two IComparable values, the answer and the value it
 * is compared with.
 */
using System;
using Survey.Models.Basic.Condition.Input.Interfaces;

namespace Survey.Services.Checker.Interfaces
{
    public interface IComparableChecker
    {
        bool Check(IComparableCondition condition, IComparable answer, IComparable toCompareWith);
    }
}
