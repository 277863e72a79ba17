/*
 * Converts SynchronisationArgs to and from a navigation Bundle. The parameter kind is stored under
 * sync_type as the integer value of SynchronisationType, and only the route-finish variant adds
 * route and company ids. On read, the integer is cast back to the enum and the matching parameters
 * object is built.
 */
using System;
using Android.OS;
using Courier.Models;
using Courier.Models.Navigation;
using Courier.Models.Synchronisation;
using Courier.Models.Synchronisation.Interfaces;

namespace Courier.Droid.Services.Navigation
{
    public static class SynchronisationArgsExtensions
    {
        private const string SyncType = "sync_type";
        private const string RouteId = "route_id";
        private const string CompanyId = "company_id";

        public static SynchronisationArgs GetSynchronisationArgs(this Bundle bundle)
        {
            // A bundle without sync_type gives GetInt's default of 0, which is then cast like any
            // stored value.
            var synchronisationType = (SynchronisationType) bundle.GetInt(SyncType);

            // Any stored value other than the three handled types throws
            // ArgumentOutOfRangeException.
            ISynchronisationParameters parameters = synchronisationType switch
            {
                SynchronisationType.AvailableRoutes => new AvailableRoutesSyncParams(),
                SynchronisationType.RouteItemDetails => new RouteItemDetailsSyncParams(),
                SynchronisationType.RouteFinish => new RouteFinishSyncParams(bundle.GetString(RouteId), bundle.GetString(CompanyId)),
                _ => throw new ArgumentOutOfRangeException()
            };

            return new SynchronisationArgs(parameters);
        }

        public static Bundle ToBundle(this SynchronisationArgs syncArgs)
        {
            var bundle = new Bundle();
            // Parameters of any other type, or null, write no sync_type, so reading that bundle
            // falls back to the value 0.
            switch (syncArgs.Parameters)
            {
                case AvailableRoutesSyncParams:
                    bundle.PutInt(SyncType, (int)SynchronisationType.AvailableRoutes);
                    break;
                case RouteItemDetailsSyncParams:
                    bundle.PutInt(SyncType, (int)SynchronisationType.RouteItemDetails);
                    break;
                case RouteFinishSyncParams routeFinishSyncParams:
                    bundle.PutInt(SyncType, (int)SynchronisationType.RouteFinish);
                    bundle.PutString(RouteId, routeFinishSyncParams.RouteId);
                    bundle.PutString(CompanyId, routeFinishSyncParams.CompanyId);
                    break;
            }

            return bundle;
        }
    }
}
