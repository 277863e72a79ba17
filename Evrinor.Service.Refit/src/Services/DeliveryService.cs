/*
 * Serves a delivery route to the app and sends the driver's actions on it to the backend. GetRoute
 * builds a Route from a header and a stop list held in an expiring local cache, fetching them
 * through the REST service on a miss. It then overlays delivered times from queued finish-stop
 * tasks, optionally attaches uncleansed stops and calculates arrivals. UpdateRoute fetches fresh
 * data and overwrites the same cache keys. Route edits call the backend, wait, then refresh and
 * publish a RecalculateMessage. Most calls take the route's name, code and date code from the
 * cached SimpleRoute, and cache reads and writes of the route entries are serialized through the
 * shared semaphoreSlim.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using QualaDor.Plugins.Logger;
using QualaDor.Plugins.Queue;
using QualaDor.Reporter.Lib.Core;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Polly;
using Refit;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Interfaces.EvrinorService;
using Evrinor.Core.Models;
using Evrinor.Core.Models.Interface;
using Evrinor.Core.Models.Mvx.Messages;
using Evrinor.Core.Models.Navigation;
using Evrinor.Service.Refit.ExtensionRenderer;
using Evrinor.Service.Refit.RestObjects;
using System.Reactive.Threading.Tasks;
using Parcel = Evrinor.Core.Models.Parcel;

namespace Evrinor.Service.Refit.Services
{
    public class DeliveryService : BaseEvrinorService, IDeliveryService
    {
        /// <summary>
        /// Fixed key for route-level survey answers; unlike the per-parcel survey keys it carries
        /// no route identity, so only one set is kept at a time.
        /// </summary>
        private const string RouteSurveyAnswersKey = "RouteSurveyAnswers";
        private IQueueService _queueService;
        /// <summary>
        /// In-memory parcels whose survey state was recorded through UpdateParcel; it lives only as
        /// long as this service instance and is not persisted.
        /// </summary>
        private IList<Parcel> _parcelList;
        private IRouteCalculationService _routeCalculationService;
        private IRouteMaintenanceServiceManager routeMaintenance;
        private const string PARCEL_UPDATE_LIST = "_parcel_update_list";

        public IQueueService QueueService
        {
            get
            {
                // Resolved from the Mvx container on first access and reused on every later
                // access.
                _queueService = _queueService ?? Mvx.Resolve<IQueueService>();
                return _queueService;
            }
        }

        protected IList<Parcel> ParcelList
        {
            get
            {
                // Created empty on first read, so callers of ParcelList never get null.
                if (_parcelList == null) { _parcelList = new List<Parcel>(); }
                return _parcelList;
            }
        }

        public IRouteCalculationService RouteCalculationService
        {
            get
            {
                // Resolved lazily from Mvx, like the other service properties here.
                return _routeCalculationService ?? (_routeCalculationService = Mvx.Resolve<IRouteCalculationService>());
            }
        }

        public IRouteMaintenanceServiceManager RouteMaintenance
        {
            get { return routeMaintenance ?? (routeMaintenance = Mvx.Resolve<IRouteMaintenanceServiceManager>()); }
        }

        public DeliveryService(IEvrinorRestService restService) : base(restService)
        {
        }

        /// <summary>
        /// Holds semaphoreSlim for the whole read so it cannot interleave with UpdateRoute's cache
        /// writes or MarkAsResolved's edit of the cached header. Each of the two fetch factories
        /// calls cachingService.GetRoute on its own, so when both keys miss the route is requested
        /// twice.
        /// </summary>
        public async Task<Route> GetRoute(string name, string code, ulong routeDateCode, CancellationToken cancellationToken)
        {
            var cachingService = new RestCaching(RestService);

            try
            {
                // Entered inside the try, so the finally releases it whether a cache fetch, the
                // queue read or the arrival calculation throws.
                await semaphoreSlim.WaitAsync();

                var localLiveCache = Mvx.Resolve<ILocalLiveCacheService>();
                // Header and stops live under separate keys built from the same name, code and
                // date code, which are the keys UpdateRoute overwrites after a refresh.
                var routeKey = createCacheKeyWithRouteCodeAndRouteName(RouteInProgressHeaderKey, name, code, routeDateCode);
                var routeDeliveriesKey = createCacheKeyWithRouteCodeAndRouteName(RouteInProgressBodyKey, name, code, routeDateCode);

                // GetOrFetchObject returns an observable; FirstAsync takes its first value, either
                // the cached object or the freshly fetched one.
                RouteOverview routeHeader = await localLiveCache.GetOrFetchObject<RouteOverview>(routeKey,
                    async () => await cachingService.GetRoute(name, code, routeDateCode, cancellationToken, "DeliveryService.GetRoute"),
                    RouteAndDeliveriesInProgressExperation).FirstAsync();

                var deliveriesCache = await localLiveCache.GetOrFetchObject<IEnumerable<DeliveryAddress>>(routeDeliveriesKey,
                    async () => (await cachingService.GetRoute(name, code, routeDateCode, cancellationToken, "DeliveryService.GetRoute")).DeliveryAddresses,
                    RouteAndDeliveriesInProgressExperation).FirstAsync();

                var deliveries = deliveriesCache;
                var queue = await QueueService.GetTasks();

                // Each queued task is matched to the delivery whose first parcel has the task's
                // ParcelId. A delivered task sets DeliveredTimeUtc converted to UTC, and an
                // undelivered one sets it to null. Every delivery is expected to have at least one
                // parcel, because First() throws otherwise.
                foreach (FinishStopQueueTask task in queue)
                {

                    var delivery = deliveries.FirstOrDefault(x => x.Parcels.First().ParcelId == task.ParcelId);

                    if (delivery != null)
                    {
                        delivery.DeliveredTimeUtc = task.Delivered ? task.DeliveredDateTime.ToUniversalTime() : (DateTimeOffset?)null;
                    }
                }

                Route route2;


                // The profile setting decides whether uncleansed stops are attached to the built
                // route.
                if (ProfileService.AllowUncleansedStops)
                {
                    // The tangling legs are cached with a route date code of 0, so this read
                    // and the refresh in UpdateRoute use the key that has no date.
                    var tanglingLegs = await RetreiveTanglingLegsUnsafe(name, code, cancellationToken).FirstAsync();

                    route2 = new Route(routeHeader, deliveries, routeHeader.StartLocation, routeHeader.EndLocation)
                    {
                        UncleansedStops = tanglingLegs
                    };

                }
                else
                {
                    route2 = new Route(routeHeader, deliveries, routeHeader.StartLocation, routeHeader.EndLocation);
                }

                // Arrival times are calculated on the assembled route, after the queue overlay, so
                // locally finished stops are already marked delivered.
                RouteCalculationService.CalculateArrivals(route2);

                return route2;
            }
            catch (Exception e)
            {
                // Logged here and rethrown, so callers still see the original exception.
                LogService.Error("Error getting route", e);
                throw;
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        /// <summary>
        /// Returns the cached uncleansed stops as an observable and fetches them from the backend
        /// on a miss, casting each item to UncleansedStop. It takes no lock itself: GetRoute calls
        /// it while holding semaphoreSlim, and RetreiveTanglingLegById calls it without.
        /// </summary>
        private IObservable<IEnumerable<IUncleansedStop>> RetreiveTanglingLegsUnsafe(string name, string code, CancellationToken cancellationToken)
        {
            var localLiveCache = Mvx.Resolve<ILocalLiveCacheService>();
            // This key always uses route date code 0, as UpdateRoute's refresh of the tangling
            // legs does.
            var key = createCacheKeyWithRouteCodeAndRouteName(TanglingLegsKey, name, code, routeDateCode: 0);

            return localLiveCache.GetOrFetchObject(key,
                async () => (await RestService.GetTanglingLegs(name, code, cancellationToken)).Cast<UncleansedStop>(),
                RouteAndDeliveriesInProgressExperation
            );
        }

        /// <summary>
        /// First throws InvalidOperationException when no leg has the given ParcelId; that
        /// exception is logged with the route and id, then rethrown.
        /// </summary>
        public async Task<IUncleansedStop> RetreiveTanglingLegById(string routeName, string routeCode, string LegID, CancellationToken cancellationToken)
        {
            try
            {
                var tanglingLegs = await RetreiveTanglingLegsUnsafe(routeName, routeCode, cancellationToken).FirstAsync();

                var leg = tanglingLegs.First(arg => arg.ParcelId == LegID);

                return leg;
            }
            catch (Exception e)
            {
                LogService.Error($"Error getting specific tangling leg for route {routeName} {routeCode} with id {LegID}", e);
                throw;
            }
        }

        /// <summary>
        /// Uses the route identity stored in the cached SimpleRoute and returns null, after
        /// logging, when none is stored.
        /// </summary>
        public async Task<Route> UpdateRoute(CancellationToken cancellationToken, string callerName)
        {
            var cachedRoute = await GetCachedSimpleRoute();

            if (cachedRoute == null)
            {
                LogService.Error("Could not call UpdateRoute(), because our cached route returned null");
                return null;
            }

            return await UpdateRoute(cachedRoute.Name, cachedRoute.Code, cachedRoute.RouteDateCode, cancellationToken, callerName).ConfigureAwait(false);
        }

        /// <summary>
        /// Works in two phases: the backend fetch and identity checks run outside the semaphore,
        /// then the cache writes run inside it. A failure in the first phase leaves the cached
        /// header and stops untouched.
        /// </summary>
        public async Task<Route> UpdateRoute(string name, string code, ulong routeDateCode, CancellationToken cancellationToken, string callerName, int? taskId = null)
        {
            var localLiveCache = Mvx.Resolve<ILocalLiveCacheService>();
            Route route;

            try
            {
                route = await RestService.GetRoute(name, code, routeDateCode, cancellationToken, callerName, taskId);

                var cachedRoute = await GetCachedSimpleRoute();

                // SimpleRoute is rewritten only when the stored name, code or date code differs
                // from the request; a refresh of the same route keeps the stored recalculation
                // state until GetLatestRouteStatusAndSendAnUpdateMessage writes it.
                if (cachedRoute == null || cachedRoute.Name != name || cachedRoute.Code != code || cachedRoute.RouteDateCode != routeDateCode)
                {
                    await SetCachedSimpleRoute(new SimpleRoute(name, code, routeDateCode, route.RecalculationState, route.LastCalculation.ToUniversalTime()));
                }

                // A returned route whose name or code differs from the request is treated like an
                // authorization failure. The catch below then clears the cached SimpleRoute,
                // including the one just written, and rethrows. The date code is not compared.
                if (route.Name != name || route.Code != code)
                {
                    throw new UnauthorizedAccessException();
                }
            }
            catch (UnauthorizedAccessException)
            {
                /* The route returned does not match the requested route, or we were not authorised to view it,
                * so we set the cached route to null.
                */
                await SetCachedSimpleRoute(null);
                throw;
            }
            catch (Exception e) when (e is ConnectionException || e is TaskCanceledException)
            {
                throw;
            }
            catch (Exception e)
            {
                LogService.Error("Error updating route (while querying the backend)", e);
                throw;
            }

            try
            {
                await semaphoreSlim.WaitAsync();

                // Fresh data replaces the cached header and stops under the same keys GetRoute
                // reads, so the next GetRoute serves this result.
                await localLiveCache.InsertObject<RouteOverview>(createCacheKeyWithRouteCodeAndRouteName(RouteInProgressHeaderKey, name, code, routeDateCode), route, RouteAndDeliveriesInProgressExperation).FirstAsync();
                await localLiveCache.InsertObject<IEnumerable<DeliveryAddress>>(createCacheKeyWithRouteCodeAndRouteName(RouteInProgressBodyKey, name, code, routeDateCode), route.DeliveryAddresses, RouteAndDeliveriesInProgressExperation).FirstAsync();


                if (ProfileService.AllowUncleansedStops)
                {
                    // The legs are fetched from the backend while semaphoreSlim is held, so
                    // concurrent GetRoute calls wait for this request.
                    var tanglingLegs = await RestService.GetTanglingLegs(name, code, cancellationToken);
                    var tanglingLegsCache = tanglingLegs.Cast<UncleansedStop>();
                    // The same key as the read path in RetreiveTanglingLegsUnsafe, with route date
                    // code 0.
                    await localLiveCache.InsertObject(createCacheKeyWithRouteCodeAndRouteName(TanglingLegsKey, name, code, routeDateCode: 0), tanglingLegsCache, RouteAndDeliveriesInProgressExperation).FirstAsync();
                    // The returned route carries the fresh legs; unlike GetRoute,
                    // CalculateArrivals is not called on it here.
                    route.UncleansedStops = tanglingLegsCache;
                }

                return route;
            }
            catch (Exception e)
            {
                LogService.Error("Error updating route", e);
                throw;
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        /// <summary>
        /// When no stored parcel has the same ParcelId, the given parcel object itself is added.
        /// Otherwise only its Survey is copied onto the stored entry, and the stored entry stays
        /// the one kept.
        /// </summary>
        public async Task UpdateParcel(Parcel parcelToUpdate)
        {
            var Parcels = ParcelList;

            var oldParcel = Parcels.FirstOrDefault(x => x.ParcelId == parcelToUpdate.ParcelId);

            if (oldParcel == null)
            {
                Parcels.Add(parcelToUpdate);
            }
            else
            {
                oldParcel.Survey = parcelToUpdate.Survey;
            }
        }

        /// <summary>
        /// Copies the stored Survey onto the incoming parcel, mutating and returning that same
        /// object. A parcel not found in ParcelList comes back unchanged.
        /// </summary>
        private Parcel UpdateParcelWithSurveyStatus(Parcel parcelToUpdate)
        {
            var oldParcel = ParcelList.FirstOrDefault(x => x.ParcelId == parcelToUpdate.ParcelId);

            if (oldParcel != null)
            {
                parcelToUpdate.Survey = oldParcel.Survey;
            }

            return parcelToUpdate;
        }

        /// <summary>
        /// Loads the route through GetRoute and finds the stop by GroupIdentifier; First throws
        /// when no stop matches. Each parcel gets its stored survey status, then is passed through
        /// CustomerLogic.UpdateParcel with the stop's location. After that its cached survey
        /// answers are attached, and a new DeliveryAddress is built from the processed parcels.
        /// </summary>
        public async Task<DeliveryAddress> GetDeliveryDetails(string deliveryAddressId, CancellationToken cancellationToken)
        {
            var cachedSimpleRoute = await GetCachedSimpleRoute();

            var route = await GetRoute(cachedSimpleRoute.Name, cachedSimpleRoute.Code, cachedSimpleRoute.RouteDateCode,
                cancellationToken);

            var deliveryItem = route.DeliveryAddresses.First(x => x.GroupIdentifier == deliveryAddressId);

            // The first ToList forces the survey merge for every parcel before any CustomerLogic
            // call runs.
            var parcels =
                new Collection<Parcel>(
                    deliveryItem.Parcels.Select(
                            parcel => UpdateParcelWithSurveyStatus(parcel))
                        .ToList()
                        .Select(
                            parcelToUpdate =>
                                CustomerLogic.UpdateParcel(parcelToUpdate, deliveryItem.Location, cachedSimpleRoute))
                        .ToList());

            if (CustomerLogic == null) return deliveryItem;

            // Attaches cached answers to these new parcels and records each one in ParcelList
            // through UpdateParcel.
            await ConnectSurveyAnswersToParcels(parcels);

            // The new address copies every other field from the found stop; DrivingTime,
            // RelativeDrivingTime and ServiceDuration are set in the initializer because the
            // constructor does not take them.
            var returnAddress = new DeliveryAddress(
                parcels,
                deliveryItem.GroupIdentifier,
                deliveryItem.Location,
                deliveryItem.Details,
                deliveryItem.SequenceNumber,
                deliveryItem.DeliveredTimeUtc,
                deliveryItem.ArrivalTimeUtc,
                deliveryItem.UnderRecalculation)
            {
                DrivingTime = deliveryItem.DrivingTime,
                RelativeDrivingTime = deliveryItem.RelativeDrivingTime,
                ServiceDuration = deliveryItem.ServiceDuration
            };

            return returnAddress;
        }

        /// <summary>
        /// Returns false after logging on any exception. For a stop that is not yet delivered and
        /// is resolved out of sequence, it first marks the recalculation state Unknown in both the
        /// SimpleRoute and the cached route header. It then sends the delivered state, clears
        /// cached survey answers and resets the route update timer.
        /// </summary>
        public async Task<bool> MarkAsResolved(DeliveryAddress deliveryAddress, GeoLocation deliveryLocation, bool outOfSequence = false)
        {
            var cachedSimpleRoute = await GetCachedSimpleRoute();

            try
            {
                // An already delivered stop skips the recalculation-state reset, but its delivered
                // state is still sent below.
                if (deliveryAddress.Delivered)
                {
                    LogService.Info("Trying to set an offset for an item which has no absolute arrival. Keeping the current offset");
                }
                else
                {
                    if (outOfSequence)
                    {
                        await SetCachedSimpleRoute(new SimpleRoute(cachedSimpleRoute.Name, cachedSimpleRoute.Code, cachedSimpleRoute.RouteDateCode, RecalculationState.Unknown, cachedSimpleRoute.LastCalculationTimeUtc));

                        try
                        {
                            await semaphoreSlim.WaitAsync();

                            var localLiveCache = Mvx.Resolve<ILocalLiveCacheService>();

                            var routeKey = createCacheKeyWithRouteCodeAndRouteName(RouteInProgressHeaderKey, cachedSimpleRoute.Name, cachedSimpleRoute.Code, cachedSimpleRoute.RouteDateCode);

                            // The header is read, changed and written back under semaphoreSlim, so
                            // GetRoute and UpdateRoute cannot read or replace it halfway through.
                            var cachedRoute = await localLiveCache.GetObject<RouteOverview>(routeKey).ToTask();

                            cachedRoute.RecalculationState = RecalculationState.Unknown;

                            await localLiveCache.InsertObject(routeKey, cachedRoute, RouteAndDeliveriesInProgressExperation).ToTask();
                        }
                        finally
                        {
                            semaphoreSlim.Release();
                        }
                    }
                }

                // Surveys are rendered from all parcels of the stop, but the delivered state is
                // sent under the first parcel's id only.
                var surveys = ReporterExtensionRenderer.Render(deliveryAddress.Parcels);

                var parcelId = deliveryAddress.Parcels.First().ParcelId;

                if (outOfSequence)
                {
                    // The out-of-sequence call also passes the stop's own geolocation besides the
                    // location where delivery happened.
                    await RestService.SetDeliveredState(cachedSimpleRoute.Name, cachedSimpleRoute.Code, cachedSimpleRoute.RouteDateCode,
                        parcelId, true, surveys, deliveryLocation, deliveryAddress.Location.GeoLocation);
                }
                else
                {
                    await RestService.SetDeliveredState(cachedSimpleRoute.Name, cachedSimpleRoute.Code, cachedSimpleRoute.RouteDateCode,
                        parcelId, true, surveys, deliveryLocation);
                }



                // Reached only after the backend accepted the state. If SetDeliveredState throws,
                // the answers stay cached and false is returned. If clearing fails after a
                // successful send, false is returned too.
                await ClearFinishedSurveys(deliveryAddress.Parcels);


                // Resets the maintenance timer for this route.
                RouteMaintenance.ResetRouteUpdateTimer(cachedSimpleRoute.Name, cachedSimpleRoute.Code, cachedSimpleRoute.RouteDateCode);

                return true;
            }
            catch (Exception e)
            {
                LogService.Error("Error during marking item as resolved", e);
                return false;
            }
        }

        /// <summary>
        /// Sends delivered = false for the first parcel with no surveys and no location. Any
        /// failure, including a missing cached route that makes the property access throw, is
        /// logged and reported as false.
        /// </summary>
        public async Task<bool> MarkAsUnresolved(DeliveryAddress deliveryAddress)
        {
            try
            {
                var cachedSimpleRoute = await GetCachedSimpleRoute();

                await RestService.SetDeliveredState(cachedSimpleRoute.Name, cachedSimpleRoute.Code, cachedSimpleRoute.RouteDateCode,
                    deliveryAddress.Parcels.First().ParcelId, false, null, null);

                return true;
            }
            catch (Exception e)
            {
                LogService.Error("Error during marking item as resolved", e);
                return false;
            }
        }

        /// <summary>
        /// Keeps the given stop plus every undelivered stop in route order, skips everything before
        /// the given stop and takes two. Example: A delivered, B given, C delivered, D undelivered
        /// gives [B, D] and returns D. An empty string is returned when the given stop is absent or
        /// no undelivered stop follows it.
        /// </summary>
        public async Task<string> GetNextAddress(string stopIndentifier)
        {
            var cachedSimpleRoute = await GetCachedSimpleRoute();

            var route = await GetRoute(cachedSimpleRoute.Name, cachedSimpleRoute.Code, cachedSimpleRoute.RouteDateCode, CancellationToken.None);

            var unvisitedLocations = (from x in route.DeliveryAddresses
                                      where x.GroupIdentifier == stopIndentifier || !x.Delivered
                                      select x).SkipWhile(m => m.GroupIdentifier != stopIndentifier).Take(2).ToList();

            return unvisitedLocations.Count < 2 ? string.Empty : unvisitedLocations.Last().GroupIdentifier;
        }

        public async Task<StartEndLocation> GetEndLocation()
        {

            var cachedSimpleRoute = await GetCachedSimpleRoute();

            var route = await GetRoute(cachedSimpleRoute.Name, cachedSimpleRoute.Code, cachedSimpleRoute.RouteDateCode, CancellationToken.None);
            // Comes from GetRoute, so a cached route is used without a backend call when present.
            return route.EndLocation;
        }

        public Task<bool> ClaimAddress(DeliveryAddress deliveryAddress)
        {
            // Performs no backend call and reports success; the current address is instead derived
            // from delivery state in GetClaimedAddres.
            return Task.FromResult(true);
        }

        public async Task<DeliveryAddress> GetClaimedAddres()
        {
            var cachedSimpleRoute = await GetCachedSimpleRoute();

            if (cachedSimpleRoute == null)
            {
                return null;
            }

            var route = await GetRoute(cachedSimpleRoute.Name, cachedSimpleRoute.Code, cachedSimpleRoute.RouteDateCode, CancellationToken.None);

            // The first undelivered stop in route order. The result is null when no route is
            // cached or every stop is delivered.
            return route?.DeliveryAddresses?.FirstOrDefault(x => !x.Delivered);
        }

        public async Task<bool> IsAddressCurrentAddress(string stopIdentifier)
        {
            var claimedAddress = await GetClaimedAddres();

            // True only when a current address exists and its GroupIdentifier equals the given
            // one.
            return claimedAddress != null && claimedAddress.GroupIdentifier == stopIdentifier;
        }

        public Task RecalculateRouteFromGivenPosition(DeliveryAddress deliveryAddressTo)
        {
            // Uses the first parcel's id as the address text, together with the stop's
            // coordinates.
            return RecalculateRouteFromGivenPosition(
                deliveryAddressTo.Parcels.First().ParcelId,
                deliveryAddressTo.Location.GeoLocation.Latitude,
                deliveryAddressTo.Location.GeoLocation.Longitude);
        }

        public Task RecalculateRouteFromGivenPosition(GeoLocation alternativeGeolocation)
        {
            // Formats the coordinates as the address text sent to the backend.
            return RecalculateRouteFromGivenPosition(
                $"Lat: {alternativeGeolocation.Latitude}, Lng: {alternativeGeolocation.Longitude}",
                alternativeGeolocation.Latitude,
                alternativeGeolocation.Longitude
            );
        }

        /// <summary>
        /// Asks the backend to relocate the journey, waits 500 ms, then refreshes and publishes the
        /// new state. GetLatestRouteStatusAndSendAnUpdateMessage catches its own errors, so only
        /// failures before it reach this catch.
        /// </summary>
        public async Task RecalculateRouteFromGivenPosition(string address, double latitude, double longitude)
        {

            try
            {
                var cachedSimpleRoute = await GetCachedSimpleRoute();

                await RestService.RelocateJourney(cachedSimpleRoute.Name, cachedSimpleRoute.Code, cachedSimpleRoute.RouteDateCode, address, latitude, longitude);

                await Task.Delay(500);

                await GetLatestRouteStatusAndSendAnUpdateMessage(cachedSimpleRoute.Name, cachedSimpleRoute.Code, cachedSimpleRoute.RouteDateCode, CancellationToken.None);
            }
            catch (Exception e)
            {
                LogService.Error("Error during recalculating of the route", e);
                throw;
            }
        }

        public async Task CleanseAddress(string parcelId, GeocodingResult geocodingResult)
        {
            try
            {
                // Sent by parcel id alone, without route identity, and followed by no refresh of
                // the cached route.
                await RestService.SolveUncleansedAddress(parcelId, geocodingResult);
            }
            catch (Exception e)
            {
                LogService.Error("Error cleansing a new address", e);
                throw;
            }
        }

        public async Task EditStartEndLocation(StartEndLocationType startEndLocationType, GeocodingResult geocodingResult)
        {
            try
            {
                var cachedSimpleRoute = await GetCachedSimpleRoute();

                // Follows the same send, wait 500 ms and refresh pattern as
                // RecalculateRouteFromGivenPosition.
                await RestService.EditStartEndLocation(cachedSimpleRoute.Name, cachedSimpleRoute.Code, cachedSimpleRoute.RouteDateCode, startEndLocationType, geocodingResult);

                await Task.Delay(500);

                await GetLatestRouteStatusAndSendAnUpdateMessage(cachedSimpleRoute.Name, cachedSimpleRoute.Code, cachedSimpleRoute.RouteDateCode, CancellationToken.None);
            }
            catch (Exception e)
            {
                LogService.Error("Error editing the start or end location", e);
                throw;
            }
        }

        public async Task AddNewStop(GeocodingResult geocodingResult, DateTimeOffset? deliveryBeforeUtc, DateTimeOffset? deliveryAfterUtc, DeliveryType actionType)
        {
            try
            {
                var simpleRoute = await GetCachedSimpleRoute();
                // No date code is sent and no refresh follows, so the cached route shows the new
                // stop only after a later update.
                await RestService.AddNewAddress(simpleRoute.Name, simpleRoute.Code, geocodingResult, deliveryBeforeUtc, deliveryAfterUtc, actionType);
            }
            catch (Exception e)
            {
                LogService.Error("Error adding a new stop", e);
                throw;
            }
        }

        public async Task SetEndPointLocation(string address, double latitude, double longitude)
        {
            try
            {
                var cachedSimpleRoute = await GetCachedSimpleRoute();

                // Follows the same send, wait 500 ms and refresh pattern as the other relocation
                // calls.
                await RestService.RelocateEndPointJourney(cachedSimpleRoute.Name, cachedSimpleRoute.Code, cachedSimpleRoute.RouteDateCode, address, latitude, longitude);

                await Task.Delay(500);

                await GetLatestRouteStatusAndSendAnUpdateMessage(cachedSimpleRoute.Name, cachedSimpleRoute.Code, cachedSimpleRoute.RouteDateCode, CancellationToken.None);
            }
            catch (Exception e)
            {
                LogService.Error("Error during recalculating of the route", e);
                throw;
            }
        }

        public async Task StoreSurveyAnswers(string parcelId, SurveyAnswers surveyAnswers)
        {
            var cachedSimpleRoute = await GetCachedSimpleRoute();

            var localLiveCache = Mvx.Resolve<ILocalLiveCacheService>();

            // The key combines parcel id and route identity, the same key ClearFinishedSurveys
            // invalidates and ConnectSurveyAnswersToParcels reads.
            await localLiveCache.InsertObject(createCacheKeyWithRouteCodeAndRouteName(parcelId, cachedSimpleRoute.Name, cachedSimpleRoute.Code, cachedSimpleRoute.RouteDateCode), surveyAnswers, StoreSurveyAnswersExperation);
        }

        public async Task StoreRouteSurveyAnswers(SurveyAnswers surveyAnswers)
        {
            var localLiveCache = Mvx.Resolve<ILocalLiveCacheService>();

            // Overwrites any route-level answers stored before, since the key is fixed.
            await localLiveCache.InsertObject(RouteSurveyAnswersKey, surveyAnswers, StoreSurveyAnswersExperation);
        }

        public async Task<SurveyAnswers> GetRouteSurveyAnswers()
        {
            var localLiveCache = Mvx.Resolve<ILocalLiveCacheService>();
            // When nothing is stored, the factory yields null.
            return await localLiveCache.GetOrCreateObject<SurveyAnswers>(RouteSurveyAnswersKey, () => null);
        }

        public async Task DeleteRouteSurveyAnswers()
        {
            var localLiveCache = Mvx.Resolve<ILocalLiveCacheService>();
            await localLiveCache.InvalidateObject<SurveyAnswers>(RouteSurveyAnswersKey);
        }

        /// <summary>
        /// Refreshes through UpdateRoute, stores the SimpleRoute with the returned recalculation
        /// state, and publishes a RecalculateMessage. The message carries the last calculation time
        /// only when the state is Completed. Failures are not rethrown. Unauthorized access
        /// publishes a logout message, a lost connection is logged as info, and any other error,
        /// including cancellation, is logged as an error.
        /// </summary>
        public async Task GetLatestRouteStatusAndSendAnUpdateMessage(string name, string code, ulong routeDateCode, CancellationToken cancellationToken, string callerName = null, int? taskId = null)
        {
            try
            {
                var route = await UpdateRoute(name, code, routeDateCode, cancellationToken, callerName ?? "DeliveryService.GetLatestRouteStatusAndSendAnUpdateMessage", taskId);

                await SetCachedSimpleRoute(new SimpleRoute(name, code, routeDateCode, route.RecalculationState, route.LastCalculation.ToUniversalTime()));

                Messenger.Publish(new RecalculateMessage(
                    this,
                    route.RecalculationState,
                    route.RecalculationState == RecalculationState.Completed ? route.LastCalculation.ToUniversalTime() : (DateTime?)null
                ));

                // Runs only after a successful refresh, checking the cache age against the
                // profile's maximum expiration.
                await ValidateCacheValidityAndSendMessage(ProfileService.MaxTimeCacheExpiration, name, code, routeDateCode);
            }
            catch (UnauthorizedAccessException)
            {
                LogService.Info("User was not authorized anymore to perform actions on this route.");
                Messenger.Publish(new UserWasLoggedOutMessage(this));
            }
            catch (ConnectionException)
            {
                LogService.Info("Warning: No connection while updating route.");
            }
            catch (Exception e)
            {
                LogService.Error("Error during polling and sending messages", e);
            }
        }

        private async Task ConnectSurveyAnswersToParcels(ICollection<Parcel> parcels)
        {
            var cachedSimpleRoute = await GetCachedSimpleRoute();

            var localLiveCache = Mvx.Resolve<ILocalLiveCacheService>();

            // The key list is read once and reused for every parcel.
            var listOfKeysInCache = await localLiveCache.GetAllKeys();

            foreach (var parcel in parcels)
            {
                try
                {
                    var parcelId = createCacheKeyWithRouteCodeAndRouteName(parcel.ParcelId, cachedSimpleRoute.Name, cachedSimpleRoute.Code, cachedSimpleRoute.RouteDateCode);

                    // Presence is checked against the built key followed by SettingsService.Domain
                    // and SettingsService.Username, while the read below uses the built key alone.
                    var keyName = parcelId + SettingsService.Domain + SettingsService.Username;

                    if (!listOfKeysInCache.Contains(keyName))
                    {
                        continue;
                    }

                    // Errors for one parcel are swallowed by the catch, so the remaining parcels
                    // are still processed.
                    var cachedSurveyAnswers = await localLiveCache.GetObject<SurveyAnswers>(parcelId);

                    parcel.SurveyAnswers = cachedSurveyAnswers;

                    await UpdateParcel(parcel);
                }
                catch (Exception)
                {
                    //ignored
                }
            }
        }

        /// <summary>
        /// Invalidates the survey answers of each parcel under the same key StoreSurveyAnswers
        /// wrote. There is no per-parcel catch, so the first failure stops the loop and propagates.
        /// </summary>
        private async Task ClearFinishedSurveys(ICollection<Parcel> parcels)
        {
            var cachedSimpleRoute = await GetCachedSimpleRoute();

            var localLiveCache = Mvx.Resolve<ILocalLiveCacheService>();

            foreach (var parcel in parcels)
            {
                var parcelId = createCacheKeyWithRouteCodeAndRouteName(parcel.ParcelId, cachedSimpleRoute.Name, cachedSimpleRoute.Code, cachedSimpleRoute.RouteDateCode);

                await localLiveCache.InvalidateObject<SurveyAnswers>(parcelId);
            }
        }

        public async Task SendLocations(string username, string routeName, string routeCode, ulong routeDate, IEnumerable<GeoLocation> locations)
        {
            try
            {
                // The service centre code sent with the locations comes from the REST service's
                // cached centre.
                var serviceCentre = await RestService.GetCachedServiceCentre();

                await RestService.SendLocations(username, serviceCentre.Code, routeName, routeCode, routeDate, locations);
            }
            catch (Exception e)
            {
                // Logged here before the exception is rethrown to the caller.
                LogService.Error("Error during sending of locations", e);
                throw e;
            }
        }
    }
}
