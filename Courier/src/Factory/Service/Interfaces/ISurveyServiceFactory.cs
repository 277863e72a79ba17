using Courier.Models.Survey;
using Survey.Services.Interfaces;

namespace Courier.Factory.Service.Interfaces
{
    public interface ISurveyServiceFactory
    {
        /// <summary>
        /// A service running the survey, opened with the given context.
        /// </summary>
        ISurveyService Create(global::Survey.Models.Basic.Survey survey, Context context);
    }
}
