using System.Collections.Generic;
using System.Linq;

using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Interfaces;

namespace QualaDor.Reporter.Lib.Core.Navigation
{
    public static class QuestionNavigationExtensions
    {
        /// <summary>
        /// The question that follows this one by its links or its default next question. Skipped
        /// questions, and those the filter leaves out, are passed over. Only a question of the
        /// given questions is reached; any other ends the route.
        /// </summary>
        public static IQuestion GetNextQuestion(this IQuestion question, IEnumerable<IQuestion> questions, QuestionFilterMode filterMode)
        {
            var next = question.NextQuestion();
            while (next != null && (next.Skip() || !next.IsKeptBy(filterMode)))
            {
                next = next.NextQuestion();
            }
            return next != null && questions.Any(x => ReferenceEquals(x, next)) ? next : null;
        }

        internal static bool IsKeptBy(this IQuestion question, QuestionFilterMode filterMode)
        {
            switch (filterMode)
            {
                case QuestionFilterMode.NoHiddenQuestions:
                case QuestionFilterMode.NoHiddenAndSummaryHiddenQuestions:
                    return !question.Hide();
                case QuestionFilterMode.Answered:
                    return question.IsFilledIn;
                default:
                    return true;
            }
        }
    }
}
