/*
 * Stores StopsArgs in a navigation Bundle as route and company id strings and rebuilds the args
 * from one; missing keys read back as null.
 */
using Android.OS;
using Courier.Models.Navigation;

namespace Courier.Droid.Services.Navigation
{
    public static class StopsArgsExtensions
    {
        private const string RouteIdParameter = "route_id";
        private const string CompanyIdParameter = "company_id";

        public static StopsArgs GetStopsArgs(this Bundle bundle)
        {
            var routeId = bundle.GetString(RouteIdParameter);
            var companyId = bundle.GetString(CompanyIdParameter);

            return new StopsArgs(routeId, companyId);
        }

        /// <summary>
        /// The key names match the other route args mappers. Each call builds a new bundle, so the
        /// entries never mix.
        /// </summary>
        public static Bundle ToBundle(this StopsArgs stopsArgs)
        {
            var bundle = new Bundle();
            bundle.PutString(RouteIdParameter, stopsArgs.RouteId);
            bundle.PutString(CompanyIdParameter, stopsArgs.CompanyId);

            return bundle;
        }
    }
}
