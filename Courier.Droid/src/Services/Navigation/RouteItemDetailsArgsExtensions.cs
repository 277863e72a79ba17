/*
 * Converts RouteItemDetailsArgs to and from a navigation Bundle. The route id and company id are
 * always written as strings; the stop id is written only when one is set.
 */
using Android.OS;
using Courier.Models.Navigation;

namespace Courier.Droid.Services.Navigation
{
    public static class RouteItemDetailsArgsExtensions
    {
        private const string RouteIdParameter = "route_id";
        private const string CompanyIdParameter = "company_id";
        private const string StopIdParameter = "stop_id";

        public static RouteItemDetailsArgs GetRouteItemDetailsArgs(this Bundle bundle)
        {
            var routeId = bundle.GetString(RouteIdParameter);
            var companyId = bundle.GetString(CompanyIdParameter);
            var stopId = bundle.GetString(StopIdParameter);

            return new RouteItemDetailsArgs(routeId, companyId, stopId);
        }

        public static Bundle ToBundle(this RouteItemDetailsArgs routeItemDetailsArgs)
        {
            var bundle = new Bundle();
            bundle.PutString(RouteIdParameter, routeItemDetailsArgs.RouteId);
            bundle.PutString(CompanyIdParameter, routeItemDetailsArgs.CompanyId);
            var stopId = routeItemDetailsArgs.StopId;
            // A null stop id leaves the key out. GetString then returns null on read, so the args
            // are rebuilt with no stop, just as they were written.
            if (stopId != null)
            {
                bundle.PutString(StopIdParameter, stopId);
            }

            return bundle;
        }
    }
}
