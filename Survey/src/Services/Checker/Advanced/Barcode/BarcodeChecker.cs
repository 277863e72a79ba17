/*
 * Compares a barcode answer with a second string using the condition's BinaryOperator. String ==
 * is ordinal and case-sensitive, two nulls count as equal, and any other operator returns false.
 */
using Survey.Models.Advanced.Condition.Input;
using Survey.Models.Basic.Condition;
using Survey.Services.Checker.Interfaces;

namespace Survey.Services.Checker.Advanced.Barcode
{
    public class BarcodeChecker : IValueChecker<BarcodeCondition, string>
    {
        public bool Check(BarcodeCondition condition, string answer, string toCompareWith)
        {
            switch (condition.BarcodeOperator)
            {
                case BinaryOperator.NotEqual:
                {
                    return answer != toCompareWith;
                }

                case BinaryOperator.Equal:
                {
                    return answer == toCompareWith;
                }

                default:
                {
                    return false;
                }
            }
        }
    }
}
