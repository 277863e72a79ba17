/*
 * Exposes route operations on top of the rest service. Route lists are read through the local live
 * cache under AvailableRoutesKey, while claiming, starting and unclaiming call the back-end
 * directly. A successful claim hands over to ContinueClaimedRoute, which primes the service-centre
 * cache and starts the route maintenance manager's updates. Unclaiming stops that manager before
 * the back-end call and then clears storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Interfaces.EvrinorService;
using Evrinor.Core.Models;

namespace Evrinor.Service.Refit.Services
{
    public class RouteService : BaseEvrinorService, IRouteService
    {
        public RouteService(IEvrinorRestService restService) : base(restService)
        {
        }

        private IRouteMaintenanceServiceManager _routeMaintenance;

        private IRouteMaintenanceServiceManager RouteMaintenance
        {
            get
            {
                // Resolved on first use and kept, so every later access returns the same manager
                // instance.
                _routeMaintenance = _routeMaintenance ?? Mvx.Resolve<IRouteMaintenanceServiceManager>();
                return _routeMaintenance;
            }
        }

        /// <summary>
        /// Always false; this class keeps no record of a claimed route.
        /// </summary>
        public bool HasClaimedRoute => false;

        public Task<IList<RouteOverview>> GetAvailableRoutes(ulong? date = null,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            return GetRoutes(date, cancellationToken);
        }

        public Task<IList<RouteOverview>> GetLatestAvailableRoutes(ulong? date = null,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            return GetAndForceLatestRoutes(date, cancellationToken);
        }

        public async Task<RouteOverview> GetRouteOverview(string name, string code, ulong routedatecode,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Reads the list for that date and takes the first entry matching all three keys;
            // First throws InvalidOperationException when none matches.
            return (await GetRoutes(routedatecode, cancellationToken)).First(x => x.Name == name && x.Code == code && x.RouteDateCode == routedatecode);
        }

        public async Task<bool> ClaimRoute(string name, string code, ulong routedatecode, string extraPayload = null)
        {
            try
            {
                // If the claim call throws, ContinueClaimedRoute is skipped and false is returned,
                // so route updates start only after the back-end accepted the claim.
                await RestService.ClaimRoute(name, code, routedatecode, extraPayload);
                await ContinueClaimedRoute(name, code, routedatecode);
                return true;
            }
            catch (Exception e)
            {
                LogService.Error("Error in ClaimRoute", e);
                return false;
            }
        }

        public async Task<bool> StartRoute(string name, string code, ulong routedatecode,
            string extraPayload = null)
        {
            try
            {
                await RestService.StartRoute(name, code, routedatecode, extraPayload);
                return true;
            }
            catch (Exception e)
            {
                LogService.Error("Error in StartRoute", e);
                return false;
            }
        }

        public async Task<bool> ContinueClaimedRoute(string name, string code, ulong routeDateCode)
        {
            try
            {
                // The cast yields null for any other IEvrinorRestService implementation, in which
                // case caching the service centre is skipped.
                var restService = Mvx.Resolve<IEvrinorRestService>() as EvrinorRestService;
                if (restService != null)
                {
                    await restService.GetCachedServiceCentre();
                }
            }
            catch (Exception e)
            {
                // Failures while caching the service centre are only logged, so route updates
                // still start below and the method still returns true.
                LogService.Error(
                    "Error during setting of the route calculation state, during claim route", e);
            }

            RouteMaintenance.StartRouteUpdate(name, code, routeDateCode);
            return true;
        }

        public async Task<bool> UnclaimRoute(string name, string code, ulong routeDateCode,
            string questionaryAnswers = null)
        {
            // Maintenance stops before the back-end call; unlike ClaimRoute, exceptions from the
            // unclaim or from clearing storage are not caught and reach the caller.
            RouteMaintenance.StopService();
            await RestService.UnclaimRoute(name, code, routeDateCode, questionaryAnswers);
            await ClearStorage();
            return true;
        }

        private Task<IList<RouteOverview>> GetRoutes(ulong? date = null,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // The lambda that calls the back-end is handed to GetOrFetchObject; FirstAsync takes
            // only the first value emitted for the key, and ToTask turns that into the returned
            // task.
            return Mvx.Resolve<ILocalLiveCacheService>()
                .GetOrFetchObject(AvailableRoutesKey,
                    async () => { return await RestService.GetRoutes(date, cancellationToken); },
                    AvailableRoutesExperation)
                .FirstAsync()
                .ToTask();
        }
        
        private Task<IList<RouteOverview>> GetAndForceLatestRoutes(ulong? date = null,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // TakeLast(1) waits for the sequence from GetAndFetchLatest to complete and yields
            // only its final value, so the caller receives the last emitted list rather than an
            // earlier one.
            return Mvx.Resolve<ILocalLiveCacheService>()
                .GetAndFetchLatest(AvailableRoutesKey,
                    async () => { return await RestService.GetRoutes(date, cancellationToken); },
                    null,
                    AvailableRoutesExperation)
                .TakeLast(1)
                .ToTask();
        }
    }
}
