/*
 * Carries SurveyArgs through a navigation Bundle. The route, company, survey and caller ids go in
 * as plain strings, and Utils flattens the survey context into the same bundle.
 */
using Android.OS;
using Courier.Models.Navigation;
using Courier.Models.Survey;

namespace Courier.Droid.Services.Navigation
{
    public static class SurveyArgsExtensions
    {
        private const string RouteIdParameter = "route_id";
        private const string CompanyIdParameter = "company_id";
        private const string SurveyIdParameter = "survey_id";
        private const string CallerIdParameter = "caller_id";

        public static SurveyArgs GetSurveyArgs(this Bundle bundle)
        {
            var routeId = bundle.GetString(RouteIdParameter);
            var companyId = bundle.GetString(CompanyIdParameter);
            var surveyId = bundle.GetString(SurveyIdParameter);
            var callerId = bundle.GetString(CallerIdParameter);
            // The start time is parsed unconditionally, so a bundle without
            // context_survey_start_utc makes this call throw.
            var context = Utils.GetSurveyContext(bundle);

            return new SurveyArgs(routeId, companyId, surveyId, callerId, context);
        }

        public static Bundle ToBundle(this SurveyArgs surveyArgs)
        {
            var bundle = new Bundle();
            bundle.PutString(RouteIdParameter, surveyArgs.RouteId);
            bundle.PutString(CompanyIdParameter, surveyArgs.CompanyId);
            bundle.PutString(SurveyIdParameter, surveyArgs.SurveyId);
            bundle.PutString(CallerIdParameter, surveyArgs.CallerId);
            // Context keys begin with context_, so they do not overwrite the route_id, company_id,
            // survey_id and caller_id entries above.
            Utils.PutSurveyContext(bundle, surveyArgs.Context);

            return bundle;
        }
    }
}
