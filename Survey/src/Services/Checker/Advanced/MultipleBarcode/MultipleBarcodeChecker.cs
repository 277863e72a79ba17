/*
 * Decides containment between the answered barcode options and a collection to compare with.
 * Options are matched by runtime type, Id and Type through MultipleBarcodeOptionEqualityComparer,
 * and a null on either side yields false for both operators.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Survey.Models.Advanced.Condition.Input;
using Survey.Models.Advanced.Question.MultipleBarcode;
using Survey.Models.Basic.Condition;
using Survey.Services.Checker.Interfaces;

namespace Survey.Services.Checker.Advanced.MultipleBarcode
{
    public class MultipleBarcodeChecker : IValueChecker<MultipleBarcodeCondition, IReadOnlyCollection<MultipleBarcodeOption>>
    {
        private readonly MultipleBarcodeOptionEqualityComparer _comparer = new MultipleBarcodeOptionEqualityComparer();

        public bool Check(MultipleBarcodeCondition condition, IReadOnlyCollection<MultipleBarcodeOption> answer, IReadOnlyCollection<MultipleBarcodeOption> toCompareWith)
        {
            switch (condition.Operator)
            {
                // True when at least one compared option is missing from the answer. An empty
                // toCompareWith gives false, because Any finds nothing.
                case ContainmentOperator.NotContains:
                    return answer != null && toCompareWith != null && toCompareWith.Any(toCompare => !answer.Contains(toCompare, _comparer));
                // True when every compared option is in the answer, so an empty toCompareWith
                // gives true. For an answer {A,B}, {A} gives true and {A,C} gives false.
                case ContainmentOperator.Contains:
                    return answer != null && toCompareWith != null && toCompareWith.All(toCompare => answer.Contains(toCompare, _comparer));
                // Any other operator throws, whereas BarcodeChecker returns false in that case.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
