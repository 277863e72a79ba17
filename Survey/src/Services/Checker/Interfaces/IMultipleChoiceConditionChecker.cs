/*
 * Decides a multiple-choice condition from the read-only collection of options given as the
 * answer, without any context.
 */
using System.Collections.Generic;
using Survey.Models.Basic.Condition.Input.MultipleChoice;
using Survey.Models.Basic.Question;

namespace Survey.Services.Checker.Interfaces
{
    public interface IMultipleChoiceConditionChecker
    {
        bool Check(
            MultipleChoiceCondition condition,
            IReadOnlyCollection<MultipleChoiceOption> answer);
    }
}
