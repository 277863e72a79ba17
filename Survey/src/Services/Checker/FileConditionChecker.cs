/*
 * Counts the uploaded files, optionally only those with a given extension, and compares that count
 * with the condition's amount through the comparable checker.
 */
using System.Collections.Generic;
using System.Linq;
using Survey.Models.Basic.Condition.Input;
using Survey.Models.Basic.Question;
using Survey.Services.Checker.Interfaces;

namespace Survey.Services.Checker
{
    public class FileConditionChecker : IFileConditionChecker
    {
        private const char ExtensionSeparator = '.';
        private readonly IComparableChecker _comparableChecker;

        public FileConditionChecker(IComparableChecker comparableChecker = null)
        {
            _comparableChecker = comparableChecker ?? new ComparableChecker();
        }

        public bool Check(FileCondition condition, IReadOnlyCollection<FileResult> answer)
        {
            var amount = 0;

            // A null answer counts as zero files, so a condition such as Less than 1 holds when
            // nothing was uploaded.
            if (answer != null)
            {
                var extension = condition.FileExtension;

                // The extension is the text after the last dot, compared exactly and without a
                // dot: report.final.pdf gives pdf, and a name with no dot gives the whole name.
                amount = extension != null
                ? answer.Count(result => result.FileName.Split(ExtensionSeparator).LastOrDefault() == extension)
                    : answer.Count;
            }

            return _comparableChecker.Check(condition, amount, condition.Amount);
        }
    }
}
