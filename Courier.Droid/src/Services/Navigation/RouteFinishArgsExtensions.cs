/*
 * Stores RouteFinishArgs in a navigation Bundle as two strings, route id and company id, and
 * rebuilds the args from such a bundle.
 */
using Android.OS;
using Courier.Models.Navigation;

namespace Courier.Droid.Services.Navigation
{
    public static class RouteFinishArgsExtensions
    {
        private const string RouteIdParameter = "route_id";
        private const string CompanyIdParameter = "company_id";

        public static RouteFinishArgs GetRouteFinishArgs(this Bundle bundle)
        {
            var routeId = bundle.GetString(RouteIdParameter);
            var companyId = bundle.GetString(CompanyIdParameter);

            return new RouteFinishArgs(routeId, companyId);
        }

        /// <summary>
        /// Null ids are stored as null strings and read back as null, so the round trip keeps them.
        /// </summary>
        public static Bundle ToBundle(this RouteFinishArgs routeFinishArgs)
        {
            var bundle = new Bundle();
            bundle.PutString(RouteIdParameter, routeFinishArgs.RouteId);
            bundle.PutString(CompanyIdParameter, routeFinishArgs.CompanyId);

            return bundle;
        }
    }
}
