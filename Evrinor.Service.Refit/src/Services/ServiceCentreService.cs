/*
 * Provides service centres from the local live cache, which is given the back-end call as its
 * fetch, and selects one on the back-end. Selecting returns a UserState built from the working
 * state the back-end sends: available routes are cached and mean no claimed route; otherwise the
 * route in progress is cached and returned as claimed. Without a connection, the state is rebuilt
 * from the cached continue-route entry.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;

namespace Evrinor.Service.Refit.Services
{
    public class ServiceCentreService : BaseEvrinorService, IServiceCentreService
    {
        public ServiceCentreService(IEvrinorRestService restService) : base(restService)
        {
        }
        
        public ILocalLiveCacheService LocalLiveCache
        {
            get
            {
                // Resolved on first access and reused afterwards.
                _localLiveCache = _localLiveCache ?? Mvx.Resolve<ILocalLiveCacheService>();
                return _localLiveCache;
            }
        }

        private ILocalLiveCacheService _localLiveCache;

        public Task<IList<ServiceCentre>> GetServiceCentres(CancellationToken cancellationToken)
        {
            return GetServiceCentres(false, cancellationToken);
        }

        public Task<IList<ServiceCentre>> GetLatestGetServiceCentres(CancellationToken cancellationToken)
        {
            return GetServiceCentres(true, cancellationToken);
        }

        private Task<IList<ServiceCentre>> GetServiceCentres(bool forceLatest, CancellationToken cancellationToken)
        {
            if (forceLatest)
            {
                // A predicate accepting every value is passed to GetAndFetchLatest; TakeLast(1)
                // makes the task wait for the sequence to complete and yield its last list.
                return LocalLiveCache
                    .GetAndFetchLatest(ServiceCentresKey,
                        async () =>
                        {
                            return await RestService.GetServiceCentres(cancellationToken);
                        },
                        x => true, 
                        ServiceCentresExperation)
                    .TakeLast(1)
                    .ToTask();
            }

            // Takes only the first value GetOrFetchObject emits for ServiceCentresKey, with the
            // back-end call supplied as its fetch lambda.
            return LocalLiveCache
                .GetOrFetchObject(ServiceCentresKey,
                    async () =>
                    {
                        return await RestService.GetServiceCentres(cancellationToken);
                    },
                    ServiceCentresExperation)
                .FirstAsync().ToTask();
        }

        public async Task<UserState> SetServiceCentre(ServiceCentre serviceCentre)
        {
            try
            {
                var workingState = await RestService.SetServiceCentre(serviceCentre);
                return await GetUserState(workingState);
            }
            catch (ConnectionException e)
            {
                try
                {
                    // Only a ConnectionException reaches this fallback; awaiting the observable
                    // yields the last value it emits for ContinueRouteKey.
                    var inProgress = await LocalLiveCache.GetObject<RouteOverview>(ContinueRouteKey);
                    var workingState = new WorkingState(inProgress);

                    if (workingState == null)
                    {
                        LogService.Error(
                            "Error while converting workingState while not having a connection");
                        throw new ArgumentNullException();
                    }

                    return workingState.RoutesAvailable != null
                        ? new UserState(RouteState.NoRouteClaimed)
                        : new UserState(RouteState.RouteClaimed, workingState.RouteInProgress);
                }
                catch (Exception ex)
                {
                    // Any failure while reading the cache or building the state rethrows the
                    // original ConnectionException rather than the later one.
                    throw e;
                }
            }
        }

        private async Task<UserState> GetUserState(WorkingState workingState)
        {
            if (workingState == null)
                throw new ArgumentNullException();

            try
            {
                // Non-null available routes are taken to mean no claimed route; they are cached
                // under AvailableRoutesKey, the same key RouteService reads its route list from.
                if (workingState.RoutesAvailable != null)
                {
                    await LocalLiveCache.InsertObject(AvailableRoutesKey, workingState.RoutesAvailable,
                        AvailableRoutesExperation).FirstAsync();
                    return new UserState(RouteState.NoRouteClaimed);
                }

                await LocalLiveCache.InsertObject(ContinueRouteKey, workingState.RouteInProgress,
                    ContinueRouteExperation).FirstAsync();
                // The claimed route returned is read back from the cache after inserting it, not
                // taken straight from the working state.
                var inProgress = await LocalLiveCache.GetObject<RouteOverview>(ContinueRouteKey).FirstAsync();
                return new UserState(RouteState.RouteClaimed, inProgress);
            }
            catch (Exception e)
            {
                // Any failure in caching is only logged and null is returned, so SetServiceCentre
                // can hand a null UserState to its caller.
                Mvx.Resolve<QualaDor.Plugins.Logger.ILogService>().Error("Failed to create user state", e);
            }

            return null;
        }
    }
}
