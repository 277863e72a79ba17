/*
 * Compares a text answer with a comparison string by the condition's operator, using ordinal,
 * case-sensitive equality and substring tests.
 */
using System;
using Survey.Models.Basic.Condition;
using Survey.Models.Basic.Condition.Input.Text;
using Survey.Services.Checker.Interfaces;

namespace Survey.Services.Checker.Text
{
    public class TextChecker : IValueChecker<TextCondition, string>
    {
        public bool Check(TextCondition condition, string answer, string toCompareWith)
        {
            // Contained is the reverse of Contains: answer cat against concatenate is Contained. A
            // null answer never satisfies Contains or Contained, while a null answer satisfies
            // NotContains and a null comparison value satisfies NotContained.
            return condition.TextOperator switch
            {
                TextOperator.NotEqual => answer != toCompareWith,
                TextOperator.Contains => answer != null && toCompareWith != null && answer.Contains(toCompareWith),
                TextOperator.NotContains => answer == null ||
                                            (toCompareWith != null && !answer.Contains(toCompareWith)),
                TextOperator.Contained =>
                answer != null && toCompareWith != null && toCompareWith.Contains(answer),
                TextOperator.NotContained => toCompareWith == null ||
                                             (answer != null && !toCompareWith.Contains(answer)),
                TextOperator.Equal => answer == toCompareWith,
                _ => false
            };
        }
    }
}
