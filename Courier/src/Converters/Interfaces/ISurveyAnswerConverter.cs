using System.Collections.Generic;
using Courier.Models.Survey.Answer;

namespace Courier.Converters.Interfaces
{
    public interface ISurveyAnswerConverter
    {
        /// <summary>
        /// Turns the survey engine's answers, whose values are untyped, into the app's typed
        /// answers; unanswered inputs are left out.
        /// </summary>
        IReadOnlyCollection<Answer> ToTypedAnswers(IReadOnlyCollection<global::Survey.Models.Basic.Answer> answers);
    }
}
