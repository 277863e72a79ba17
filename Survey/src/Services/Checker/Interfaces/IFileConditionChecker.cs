/*
 * Decides a file condition from the read-only collection of file results given as the answer; no
 * context is passed.
 */
using System.Collections.Generic;
using Survey.Models.Basic.Condition.Input;
using Survey.Models.Basic.Question;

namespace Survey.Services.Checker.Interfaces
{
    public interface IFileConditionChecker
    {
        bool Check(
            FileCondition condition,
            IReadOnlyCollection<FileResult> answer);
    }
}
