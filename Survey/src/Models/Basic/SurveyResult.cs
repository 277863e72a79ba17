/*
 * Groups answers under a result id, each Answer pairing an input id with its value.
 */
using System.Collections.Generic;

namespace Survey.Models.Basic
{
    public class SurveyResult
    {
        public SurveyResult(string id, IReadOnlyCollection<Answer> answers)
        {
            Id = id;
            Answers = answers;
        }

        public string Id { get; }

        public IReadOnlyCollection<Answer> Answers { get; }
    }
}
