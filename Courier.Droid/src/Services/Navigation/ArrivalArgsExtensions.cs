/*
 * Converts ArrivalArgs to and from an Android Bundle so they can travel between Android
 * components. The same private key names are used in both directions, so a Bundle made by ToBundle
 * reads back into equal fields through GetArrivalArgs.
 */
using Android.OS;
using Courier.Models.Navigation;

namespace Courier.Droid.Services.Navigation {
    public static class ArrivalArgsExtensions {
        /// <summary>
        /// These keys must stay the same for both methods. Renaming one on only one side silently
        /// drops that field.
        /// </summary>
        private const string RouteIdParameter = "route_id";
        private const string CompanyIdParameter = "company_id";
        private const string StopIdParameter = "stop_id";
        private const string IsForDrivingParameter = "is_for_driving";
        private const string GroupedParameter = "grouped";

        /// <summary>
        /// If a key is missing, GetString gives null and GetBoolean gives false, so a foreign or
        /// empty Bundle still yields an ArrivalArgs rather than an error.
        /// </summary>
        public static ArrivalArgs GetArrivalArgs(this Bundle bundle) =>
            new ArrivalArgs(
                bundle.GetString(RouteIdParameter),
                bundle.GetString(CompanyIdParameter),
                bundle.GetString(StopIdParameter),
                bundle.GetBoolean(IsForDrivingParameter),
                bundle.GetBoolean(GroupedParameter)
                );

        public static Bundle ToBundle(this ArrivalArgs arrivalArgs) {
            Bundle bundle = new Bundle();
            bundle.PutString(RouteIdParameter, arrivalArgs.RouteId);
            bundle.PutString(CompanyIdParameter, arrivalArgs.CompanyId);
            bundle.PutString(StopIdParameter, arrivalArgs.StopId);
            bundle.PutBoolean(IsForDrivingParameter, arrivalArgs.IsForDriving);
            bundle.PutBoolean(GroupedParameter, arrivalArgs.Grouped);

            return bundle;
        }
    }
}
