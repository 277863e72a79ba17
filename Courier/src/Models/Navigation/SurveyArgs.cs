using Courier.Models.Navigation.Interfaces;

namespace Courier.Models.Navigation
{
    /// <summary>
    /// Opens a survey of a route for a caller, the page the answers go back to.
    /// </summary>
    public class SurveyArgs : INavigationArgs
    {
        public SurveyArgs(string routeId, string companyId, string surveyId, string callerId, Survey.Context context)
        {
            RouteId = routeId;
            CompanyId = companyId;
            SurveyId = surveyId;
            CallerId = callerId;
            Context = context;
        }

        public string RouteId { get; }

        public string CompanyId { get; }

        public string SurveyId { get; }

        public string CallerId { get; }

        public Survey.Context Context { get; }
    }
}
