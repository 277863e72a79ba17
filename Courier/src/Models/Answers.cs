using System.Collections.Generic;
using Courier.Models.Survey.Answer;

namespace Courier.Models
{
    /// <summary>
    /// The answers of a finished survey, handed from the survey page back to the page that opened
    /// it (the caller).
    /// </summary>
    public class Answers
    {
        public Answers(string callerId, string surveyId, IReadOnlyCollection<Answer> value)
        {
            CallerId = callerId;
            SurveyId = surveyId;
            Value = value;
        }

        public string CallerId { get; }

        public string SurveyId { get; }

        public IReadOnlyCollection<Answer> Value { get; }
    }
}
