/*
 * Talks to the courier route REST API through Refit for a courier app: logging in, listing and
 * loading routes, claiming, starting and releasing them, reporting deliveries, editing addresses
 * and sending GPS tracks. Most calls follow the same path: read the cached service centre and
 * courier, get the Refit client from GetService, and run the request through ExecuteRestCall. Each
 * call passes an error handler that turns HTTP status codes from ApiException into Core
 * exceptions, then converts the DTOs into model objects. Login caches the courier and
 * SetServiceCentre caches the centre; if no centre is in memory or in the local cache, route calls
 * fail with SessionExpiredException. A routeDateCode of zero selects the older endpoints that take
 * no date, and any other value selects the V2 endpoints. Delivery updates are queued instead of
 * sent at once.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Net;
using MvvmCross;
using Refit;
using Evrinor.Core.Models;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models.Utils;
using Evrinor.Service.Refit.Dtos;
using Evrinor.Service.Refit.RestObjects;
using QualaDor.Plugins.Queue;
using Evrinor.Core.Interfaces.EvrinorService;
using AutoMapper;
using System.Collections;
using Evrinor.Core.Models.Interface;
using Evrinor.Core.Models.Navigation;
using Evrinor.Core.Models.Geocode;
using UserProfile = Evrinor.Core.Models.UserProfile;
using CourierLocation = Evrinor.Service.Refit.RestObjects.CourierLocation;


namespace Evrinor.Service.Refit
{
	/// <summary>
	/// GetService, ExecuteRestCall, BaseUrl, LogService and the GetCachedUser/SetCachedUser pair
	/// are used here but not declared in this class, so they come from BaseRestService.
	/// </summary>
	public class EvrinorRestService : BaseRestService, IEvrinorRestService
	{
        /// <summary>
        /// Expected actionType of a journeys response that names a route the courier is already
        /// working on; its payload's first journey becomes the route.
        /// </summary>
        const string CONTINUE_ACTIONTYPE = "CONTINUE";
        /// <summary>
        /// Expected actionType of a journeys response that lists routes the courier may pick from.
        /// </summary>
        const string AVAILABLE_ACTIONTYPE = "AVAILABLE";

        /// <summary>
        /// Key under which the selected service centre is stored in ILocalLiveCacheService; Set,
        /// Get and Invalidate all use this same key.
        /// </summary>
        private const string SVC_SESSION_CACHE = "_cachedSelectedSvc";
        /// <summary>
        /// Key of the SimpleRoute that ExecuteSetDeliveredState compares incoming deliveries
        /// against; this class only reads it.
        /// </summary>
        private const string _selectedRouteKey = "CachedSelectedSimpleRoute";
        
        /// <summary>
        /// Static, so every instance shares one selected service centre; it stays null until
        /// GetCachedServiceCentre loads it or SetCachedServiceCentre assigns it.
        /// </summary>
        private static ServiceCentre _serviceCentre;

        private static IEvrinorSettingsService _settingsService;
        /// <summary>
        /// Resolved from the Mvx container on first access and kept in a static field, so all
        /// instances share the first resolved service.
        /// </summary>
        public IEvrinorSettingsService SettingsService => _settingsService =  _settingsService ?? Mvx.Resolve<IEvrinorSettingsService>();

        private static IQueueService _queueService;
        /// <summary>
        /// Static like the other services; note that startQueue resolves IQueueService again
        /// instead of going through this property.
        /// </summary>
        private IQueueService QueueService => _queueService = _queueService ?? Mvx.Resolve<IQueueService>();

        private static IEvrinorProfile _profileService;
        public IEvrinorProfile ProfileService => _profileService = _profileService ?? Mvx.Resolve<IEvrinorProfile>();

        private IRouteCalculationService _routeCalculationService;
	    /// <summary>
	    /// Unlike the services above, this field is per instance, so each EvrinorRestService
	    /// resolves its own reference once.
	    /// </summary>
	    public IRouteCalculationService RouteCalculationService => _routeCalculationService ?? (_routeCalculationService = Mvx.Resolve<IRouteCalculationService>());

	    /// <summary>
	    /// Only forwards the base URL; services are resolved lazily, not here.
	    /// </summary>
	    public EvrinorRestService(string baseUrl) : base(baseUrl)
		{
           
		}

        public Task<LoginResult> Login(Courier courier, string baseUrl)
        {
            // BaseUrl is assigned before delegating, so the new URL is already set when the other
            // overload calls GetService.
            BaseUrl = baseUrl;
            return Login(courier);
        }

        public async Task CheckHealth()
        {
            var service = await GetService();
            // Sends no data and returns nothing; any failure status is mapped by
            // BasicErrorHandeling.
            await ExecuteRestCall(() => service.CheckHealth(), BasicErrorHandeling, "CheckHealth");
        }


        /// <summary>
        /// Logs in the given Courier.
        /// </summary>
        /// <returns>The login result.</returns>
        /// <param name="courier">Courier.</param>
        public async Task<LoginResult> Login(Courier courier)
        {
            // The courier is cached before any request so that later calls can read its Username
            // through GetCachedUser.
            await SetCachedUser(courier);
            var service = await GetService();
            
            // GetService has already been awaited at this point. When the configuration service is
            // off, login succeeds with a null profile and the profile endpoint is never called.
            if (!ProfileService.UseConfigurationService)
            {
                return LoginResult.Succesfull((UserProfile)null);
            }

            // The country and app name are fixed arguments. The DTO returned from the profile
            // endpoint is converted to a UserProfile and wrapped in a successful result.
            return LoginResult.Succesfull(UserProfileDTO.ToUserProfile(await ExecuteRestCall(() => service.GetUserProfile("NL", "courierApp", default(CancellationToken)),BasicErrorHandeling, "Login")));
        }

        public async Task Logout()
        {
            // Only the courier is cleared; the cached service centre and its static field are left
            // untouched.
            await SetCachedUser(null);
        }

        /// <summary>
        /// Sends te request to the API to Get The AvailableRoutes.
        /// </summary>
        /// <param name="date"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<IList<RouteOverview>> GetRoutes(ulong? date = null	, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Both lookups come before the request because the endpoint is addressed by country,
            // centre code and username.
            var cachedSvc = await GetCachedServiceCentre();
            var cachedUser = await GetCachedUser();

            var service = await GetService();
			// A null date is passed through unchanged. The response is turned into a list by
			// CreateRouteOverviewList, which throws ArgumentException unless actionType is
			// AVAILABLE.
			var apiResponse = await ExecuteRestCall(() => service.GetJourneys(cachedSvc.Country,
				cachedSvc.Code,
				cachedUser.Username,
              "EvrinorRestService.GetRoutes",
				date,
				cancellationToken), GetJourneysErrorHandeling, "GetRoutes");
            return CreateRouteOverviewList(apiResponse);
        }

        /// <summary>
        /// Loads the route the courier is working on in two requests: the journeys endpoint
        /// confirms there is a CONTINUE journey, then the tour journal supplies its parcels. The
        /// parcels are ordered into stops, and arrival times are calculated before the route is
        /// returned.
        /// </summary>
        public async Task<Route> GetRoute(string name, string code, ulong routeDateCode, CancellationToken cancellationToken, string callerName, int? taskId = null)
        {
            var cachedSvc = await GetCachedServiceCentre();
            var cachedUser = await GetCachedUser();

            var service = await GetService();

            var routeResponse = await ExecuteRestCall(() => service.GetJourneys(cachedSvc.Country,
                                                            cachedSvc.Code,
                                                            cachedUser.Username,
                                                            callerName,
                                                            routeDateCode,
                                                            cancellationToken,
                                                            taskId), GetJourneysErrorHandeling, "GetRoute");
            
            // A null journeys response is treated the same as being denied access.
            if (routeResponse == null)
            {
                throw new UnauthorizedAccessException();
            }

            // Only a CONTINUE response means the courier holds a route, so an AVAILABLE response
            // (routes to pick from) also ends here with UnauthorizedAccessException.
            if (routeResponse.actionType != CONTINUE_ACTIONTYPE)
            {
                throw new UnauthorizedAccessException();
            }

            // This line is only reached when actionType is CONTINUE, so in practice it throws
            // ArgumentException when the payload has no journeys.
            if (routeResponse.actionType != CONTINUE_ACTIONTYPE || !routeResponse.action.payload.Any())
            {
                throw new ArgumentException();
            }

	        Parcels routeContentResponse;

			// A non-zero date code selects the V2 journal, which also takes the date and a boolean
			// flag. Zero selects the older journal, which takes neither. Both are called directly
			// rather than through ExecuteRestCall, so no handler in this class maps their
			// failures.
			if(routeDateCode != 0)
			{
				routeContentResponse = await service.GetTourJournalV2(cachedSvc.Country,
				 cachedSvc.Code,
				 name,
				 code,
				 routeDateCode,
				 cachedUser.Username, true, cancellationToken, callerName, taskId);
			}
			else
			{
				routeContentResponse = await service.GetTourJournal(cachedSvc.Country,
				 cachedSvc.Code,
				 name,
				 code,
				 cachedUser.Username, taskId);
			}

	        // Both journal endpoints can come back empty, and every conversion below needs the
	        // parcels.
	        if (routeContentResponse == null)
	        {
				throw new ArgumentNullException(nameof(routeContentResponse));
	        }

			// Three steps run from the inside out: the parcels become delivery addresses,
			// Route.OrderAddresses puts them in order, and relative times are added to the ordered
			// list.
			var deliveryAddresses = GroupedParcelDTO.UpdateParcelWithRelativeTimes(
				Route.OrderAddresses(ParcelsDTO.ToDeliveryAddress(routeContentResponse)));
						

			// The route header comes from the first journey of the CONTINUE payload. The start and
			// end locations come from the same journal response as the stops.
			var route = new Route(
                routeResponse.action.payload.First().ConvertJourneyToRoute(),
				deliveryAddresses,
                routeContentResponse.ConvertParcelsToStartLocation(),
                routeContentResponse.ConvertParcelsToEndLocation()
                );

			// This runs on the fully built route, stops and end points included, before the caller
			// receives it.
			RouteCalculationService.CalculateArrivals(route);

		    return route;
        }

        public async Task<IEnumerable<IUncleansedStop>> GetTanglingLegs(string name, string code, CancellationToken cancellationToken)
        {
            var cachedSvc = await GetCachedServiceCentre();
            var service = await GetService();
            // Uses only the service centre; no username or date code is sent. A 403 or 404 is
            // mapped by GetJourneysErrorHandeling.
            var parcels = await ExecuteRestCall(() => service.GetTourJournalTanglingLegs(cachedSvc.Country, cachedSvc.Code, name, code, cancellationToken),
                                              GetJourneysErrorHandeling, "GetTanglingLegs");

            // A null response becomes an empty list, so callers can always enumerate the result.
            if (parcels == null)
            {
                return new List<IUncleansedStop>();
            }

            return parcels;
        }
        #region Mutate Route functions

        /// <summary>
        /// Sends the request to the API to Claim A route.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public async Task ClaimRoute(string name, string code, ulong routeDateCode, string extraPayload = null)
        {
            // Claim, Start and Unclaim share one pattern: read the centre and courier, then pick
            // the V2 or older endpoint by whether routeDateCode is zero.
            var cachedSvc = await GetCachedServiceCentre();
            var cachedUser = await GetCachedUser();

            var service = await GetService();

			if( routeDateCode != 0)
			{
				// The V2 claim puts the date code in the request. In both variants the courier is
				// sent as a User built from the cached username, and extraPayload may be null.
				await ExecuteRestCall(() => service.ClaimJourneyV2(cachedSvc.Country,
					cachedSvc.Code,
					name,
					code,
					routeDateCode,
                    new User(cachedUser.Username),
					extraPayload), ClaimJourneyErrorHandeling, "ClaimRoute");
			}
			else
			{
				// The older claim is the same request without the date. A 401 is mapped to
				// UnauthorizedAccessException and a 404 to InvalidOperationException.
				await ExecuteRestCall(() => service.ClaimJourney(cachedSvc.Country,
			   cachedSvc.Code,
			   name,
			   code,
                new User(cachedUser.Username),
			   extraPayload), ClaimJourneyErrorHandeling, "ClaimRoute");
			}

        }

        /// <summary>
        /// Sends the request to the API to Start A route.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public async Task StartRoute(string name, string code, ulong routeDateCode, string extraPayload = null)
        {
            var cachedSvc = await GetCachedServiceCentre();
            var cachedUser = await GetCachedUser();

            var service = await GetService();

			if( routeDateCode != 0)
			{
				// A 401 or 404 from the start endpoint is mapped by StartJourneyErrorHandeling in
				// the same way as a claim.
				await ExecuteRestCall(() => service.StartJourneyV2(cachedSvc.Country, cachedSvc.Code, name, code, routeDateCode, new User(cachedUser.Username), extraPayload), StartJourneyErrorHandeling, "StartRoute");
			}
			else
			{
				await ExecuteRestCall(() => service.StartJourney(cachedSvc.Country, cachedSvc.Code, name, code, new User(cachedUser.Username), extraPayload), StartJourneyErrorHandeling, "StartRoute");
			}
        }

        /// <summary>
        /// Sends the request to the API to Unclaim A route.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public async Task UnclaimRoute(string name, string code, ulong routeDateCode, string questionaryAnswers = null)
        {
            var cachedSvc = await GetCachedServiceCentre();
            var cachedUser = await GetCachedUser();

            var service = await GetService();

			if( routeDateCode != 0)
			{
				// Release passes the username as a plain argument rather than a User body,
				// together with the optional questionnaire answers. A 403 becomes
				// InvalidOperationException here, not an access error.
				await ExecuteRestCall(() => service.ReleaseJourneyV2(cachedSvc.Country,
					cachedSvc.Code,
					name, code,
					routeDateCode, cachedUser.Username,
					questionaryAnswers), ReleaseJourneyErrorHandeling, "UnclaimRoute");
			}
			else
			{
				await ExecuteRestCall(() => service.ReleaseJourney(cachedSvc.Country,
					cachedSvc.Code,
					name, code, cachedUser.Username, questionaryAnswers), ReleaseJourneyErrorHandeling, "UnclaimRoute");
			}
        }

        /// <summary>
        /// Sends the request to the API to mark a package as delivered
        /// This overload will enqueue the request, also marking the package as delivered in the app because we do not want to
        /// hinder the user in their work due to the app depending on service responses
        /// </summary>
        /// <param name="parcelId"></param>
        /// <param name="delivered"></param>
        /// <returns></returns>
        public async Task SetDeliveredState(string name, string code, ulong routeDateCode, string parcelId, bool delivered, IList<LegExtension> extensions, GeoLocation deliveryLocation)
        {
            // The user and service centre are read now and stored in the task, so the queued work
            // keeps the values that were current at enqueue time. The courier is read first; both
            // reads can throw before anything is enqueued.
            await QueueService.Enqueue(new FinishStopQueueTask(name, code, routeDateCode, parcelId, delivered, 
                                                                            await GetCachedUser(), 
                                                                            await GetCachedServiceCentre(),
                                                                            extensions,
                                                                            deliveryLocation));
            // Starts the queue after every enqueue; this method does not wait for the queued work
            // to finish.
            startQueue();
        }

        /// <summary>
        /// Sends the request to the API to mark a package as delivered
        /// This overload will enqueue the request, also marking the package as delivered in the app because we do not want to
        /// hinder the user in their work due to the app depending on service responses
        /// </summary>
        /// <param name="parcelId"></param>
        /// <param name="delivered"></param>
        /// <param name="geoLocationForRecalculation">
        /// In case of courier optimizing the Stop list, and then delivering a package,
        /// the Route has to be recalculated. This geo location is the one which will be used for the recalculation.
        /// </param>
        /// <returns></returns>
        public async Task SetDeliveredState(string name, string code, ulong routeDateCode, string parcelId, bool delivered,
            IList<LegExtension> extensions,
            GeoLocation deliveryLocation,
            GeoLocation geoLocationForRecalculation)
        {
            // Same as the overload above, except that the recalculation location is also handed to
            // the queued task.
            await QueueService.Enqueue(new FinishStopQueueTask(name, code, routeDateCode, parcelId, delivered,
                                                                            await GetCachedUser(),
                                                                            await GetCachedServiceCentre(),
                                                                            extensions,
                                                                            deliveryLocation,
                                                                            geoLocationForRecalculation));
            startQueue();
        }

        public void startQueue()
        {
            // The arguments are passed to the queue service as they are; their meaning is defined
            // by IQueueService.
            Mvx.Resolve<IQueueService>().Start(true, 1, 10);
        }

        /// <summary>
        /// Sends the request to the API to mark a package as delivered
        /// </summary>
        /// <param name="parcelId"></param>
        /// <param name="delivered"></param>
        /// <returns></returns>
        public async Task ExecuteSetDeliveredState(string name, string code, ulong routeDateCode, string parcelId, bool delivered,
            Courier cachedUser,
            ServiceCentre cachedSvc,
            IList<LegExtension> extensions, DateTime deliveredDateTime, GeoLocation deliveryLocation)
        {
            

            // Unlike the other calls, this one takes the courier and centre as parameters, so it
            // does not depend on the current cache. It only compares them against the cached
            // SimpleRoute.
            var service = await GetService();

            // Returns null when no route is cached; the match check below then drops the delivery.
            var currentSimpleRoute = await GetCachedSimpleRoute();

            var deliveredDateTimeUnixEpoch = Utils.ConvertToUnixTimeInMillisecondsUtc(deliveredDateTime);

            var routeDateCodeContainsValue = routeDateCode != 0;

            // Older routes with no date code only accept deliveries from today's local date. For
            // example, a stop finished at 23:50 and processed after midnight is dropped silently,
            // without a log entry.
            if (!routeDateCodeContainsValue && deliveredDateTime.Date != DateTime.Today)
            {
                return;
            }

            // Each field must match the cached route. Suppose the courier has switched to another
            // route or date since the delivery was queued: the update is logged and discarded
            // instead of being sent against the wrong route.
            if (currentSimpleRoute == null ||
                currentSimpleRoute.Name != name ||
                currentSimpleRoute.Code != code
                || currentSimpleRoute.RouteDateCode != routeDateCode)
            {
                LogService.Error(string.Format("Ignore item for routeName: {0} and route code: {1} and dateCode:{2} and parcelId: {3}" , name, code, routeDateCode, parcelId));
                return;
            }

			if(routeDateCodeContainsValue)
			{
				// V2 sends the date code in the request and the delivery time inside
				// DeliveredState. A 400 is mapped to EvrinorException, a 403 to
				// UnauthorizedAccessException and a 404 to InvalidOperationException.
				await ExecuteRestCall(() => service.MarkPackageAsDeliveredV2(cachedSvc.Country,
																		cachedSvc.Code,
																		name, 
                                                                        code,
																		routeDateCode,
																		cachedUser.Username, 
                                                                        parcelId,
                                                                        new DeliveredState(delivered , deliveredDateTime, extensions, deliveryLocation) ),
									MarkPackageAsDeliveredErrorHandeling, nameof(ExecuteSetDeliveredState));
			}
			else
			{
				// The older endpoint also needs the delivery time as a separate string argument,
				// taken from the millisecond value computed above.
				await ExecuteRestCall(() => service.MarkPackageAsDelivered(cachedSvc.Country,
																		cachedSvc.Code,
																		name,
                                                                        code,
																		cachedUser.Username,
																		parcelId,
                                                                        deliveredDateTimeUnixEpoch.ToString(),
                                                                        new DeliveredState(delivered, deliveredDateTime, extensions, deliveryLocation)),
									MarkPackageAsDeliveredErrorHandeling, nameof(ExecuteSetDeliveredState));
			}
        }
        #endregion

        /// <summary>
        /// Sends the request to the API to Get the ServiceCenters currently available to Edit a Route with
        /// </summary>
        /// <returns></returns>
        public async Task<IList<ServiceCentre>> GetServiceCentres(CancellationToken cancellationToken)
        {
            // Only the username is needed here; this call does not read the service centre.
            var cachedUser = await GetCachedUser();

            var service = await GetService();

            // The allowed-centres DTO returned by ExecuteRestCall is converted to a list of
            // ServiceCentre models.
            return  AllowedSvcDTO.ToServiceCentreList(await ExecuteRestCall(() => service.GetServiceCentres(cachedUser.Username, cancellationToken),
                                                                BasicErrorHandeling, "GetServiceCentres"));
        }

        public async Task<WorkingState> SetServiceCentre(ServiceCentre serviceCentre)
        {
            // The centre is cached first, so later calls use it even if the working-state request
            // below fails.
            await SetCachedServiceCentre(serviceCentre);

            var courier = await GetCachedUser();
            // The new centre is passed directly, not read back from the cache, together with the
            // cached courier.
            return await GetWorkingState(courier, serviceCentre);
        }

        public async Task RelocateJourney(string name, string code, ulong routeDateCode, string address, double latitude, double longitude)
		{
            var cachedSvc = await GetCachedServiceCentre();
            var cachedUser = await GetCachedUser();

            var service = await GetService();
            // The request is addressed by country, centre code, route name, route code and
            // username; routeDateCode is not part of it.
            await ExecuteRestCall(() => service.RelocateJourney(cachedSvc.Country,
                                                                cachedSvc.Code,
                                                                name,
                                                                code,
                                                                cachedUser.Username,
                                                                new RelocationRequest(address, latitude, longitude)),
                                                                BasicErrorHandeling, "RelocateJourney");
		}

        public async Task AddNewAddress(string name, string code, GeocodingResult geocodingResult, DateTimeOffset? deliveryBeforeUtc, 
                                        DateTimeOffset? deliveryAfterUtc, DeliveryType actionType)
        {
            var cachedSvc = await GetCachedServiceCentre();
            var cachedUser = await GetCachedUser();

            var service = await GetService();

		    // Wraps the geocoding result in a Google-style response with status "OK" and a true
		    // flag.
		    var googleResponse = GeocodingResponseDTO.ToGoogleResponse(geocodingResult, "OK", true);

            // The boolean is true only for DeliveryType.Pickup, so every other delivery type is
            // sent as a delivery. Either time window bound may be null.
            var manualRoutDetails = new ManualRouteDetails(googleResponse, deliveryBeforeUtc, deliveryAfterUtc,
                                                          actionType == DeliveryType.Pickup);

            await ExecuteRestCall(() => service.AddAddressToJourney(cachedSvc.Country, cachedSvc.Code, name, code, 
                                                                    cachedUser.Username, manualRoutDetails),
                                                                    BasicErrorHandeling, "AddNewAddress");
        }

        public async Task SolveUncleansedAddress(string parcelId, GeocodingResult geocodingResult)
        {
            var cachedSvc = await GetCachedServiceCentre();
            var service = await GetService();

            var convertedGeocodingResponse = GeocodingResponseDTO.ToGoogleResponse(geocodingResult, "OK", true);
            // Addressed only by the centre's country and the parcel ID; no route, centre code or
            // username is sent.
            await ExecuteRestCall(() => service.CleansUnresolvableAddress(cachedSvc.Country,
                                                              parcelId, convertedGeocodingResponse),
                                                              BasicErrorHandeling, "SolveUncleansedAddress");
        }

        public async Task EditStartEndLocation(string name, string code, ulong routeDateCode, 
                                StartEndLocationType startEndLocationType, GeocodingResult geocodingResult)
        {
            // The address text is formatted once and sent to whichever relocation call is chosen
            // below.
            var formattedAddress = GeocodingResponseDTO.ToString(geocodingResult);
            // The start location goes to RelocateJourney and the end location to
            // RelocateEndPointJourney. Any other StartEndLocationType value sends nothing.
            if (startEndLocationType == StartEndLocationType.StartLocation)
            {
                await RelocateJourney(name, code, routeDateCode, formattedAddress,
                     geocodingResult.Geometry.Location.Latitude, geocodingResult.Geometry.Location.Longitude);
            }
            
            else if (startEndLocationType == StartEndLocationType.EndLocation)
            {
                await RelocateEndPointJourney(name, code, routeDateCode, formattedAddress,
                    geocodingResult.Geometry.Location.Latitude, geocodingResult.Geometry.Location.Longitude);
            }
        }
       
        public async Task RelocateEndPointJourney(string name, string code, ulong routeDateCode, string address, double latitude, double longitude)
		{
			var cachedSvc = await GetCachedServiceCentre();
			var cachedUser = await GetCachedUser();

            var service = await GetService();
            // Same request shape as RelocateJourney, but sent to the end-point endpoint; failures
            // are mapped by BasicErrorHandeling.
            await ExecuteRestCall(() => service.RelocateEndPointJourney(cachedSvc.Country,
                                                                        cachedSvc.Code,
                                                                        name,
                                                                        code,
                                                                        cachedUser.Username,
                                                                       new RelocationRequest(address, latitude, longitude)),
                                                                       BasicErrorHandeling, "RelocateEndPointJourney");

		}

        /// <summary>
        /// All identifying values come from the parameters, so this call reads neither the cached
        /// courier nor the cached centre.
        /// </summary>
        public async Task SendLocations(string username, string serviceCentreCode, string routeName, string routeCode, ulong routeDate, IEnumerable<GeoLocation> locations)
        {
            var service = await GetService();

            // The route date is converted from milliseconds to a UTC DateTime and then to device
            // local time before it is sent.
            var routeDateDateTime = Utils.UnixTimeInMilisecondsToDateTimeUtc(routeDate).ToLocalTime();

            // Each GeoLocation needs a TimeStamp, because reading Value on a null nullable throws
            // InvalidOperationException. Latitude, longitude, timestamp and course are copied into
            // each CourierLocation.
            await ExecuteRestCall(
                () => service.SendCourierLocations(
                    new CourierLocations(username, serviceCentreCode, routeName, routeCode, routeDateDateTime,
                        locations.Select(x => new CourierLocation(x.Latitude, x.Longitude, x.TimeStamp.Value, x.Course)))),
                BasicErrorHandeling, "SendLocations");
        }

        /// <summary>
        /// Forbidden becomes an access failure and NotFound becomes EvrinorException. Other status
        /// codes are not mapped here.
        /// </summary>
        protected void GetJourneysErrorHandeling(ApiException apiException)
        {
            // A 403 here means access is denied, whereas ReleaseJourneyErrorHandeling maps the
            // same code to InvalidOperationException.
            if (apiException.StatusCode == HttpStatusCode.Forbidden)
            {
                throw new UnauthorizedAccessException();
            }

            if (apiException.StatusCode == HttpStatusCode.NotFound)
            {
                throw new EvrinorException();
            }
        }

	    protected void GetTourJournalErrorHandeling(ApiException apiException)
	    {
			// Maps only a 401; all other codes fall through without throwing.
			if(apiException.StatusCode == HttpStatusCode.Unauthorized)
			{
				throw new UnauthorizedAccessException();
			}
		}

        protected void ClaimJourneyErrorHandeling(ApiException apiException)
        {
            // Shared by both claim variants: a 401 denies access and a 404 becomes
            // InvalidOperationException.
            if (apiException.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw new UnauthorizedAccessException();
            }

            if (apiException.StatusCode == HttpStatusCode.NotFound)
            {
                throw new InvalidOperationException();
            }
        }

        protected void StartJourneyErrorHandeling(ApiException apiException)
        {
            // The mapping is identical to ClaimJourneyErrorHandeling, kept as a separate method
            // for the start endpoints.
            if (apiException.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw new UnauthorizedAccessException();
            }

            if (apiException.StatusCode == HttpStatusCode.NotFound)
            {
                throw new InvalidOperationException();
            }
        }

        protected void ReleaseJourneyErrorHandeling(ApiException apiException)
        {
            // Release treats a 401 as an access failure and a 403 as an invalid operation.
            if (apiException.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw new UnauthorizedAccessException();
            }

            if (apiException.StatusCode == HttpStatusCode.Forbidden)
            {
                throw new InvalidOperationException();
            }
        }

        protected void MarkPackageAsDeliveredErrorHandeling(ApiException apiException)
        {
            // A 400 becomes EvrinorException, a 403 UnauthorizedAccessException and a 404
            // InvalidOperationException; other codes fall through.
            if (apiException.StatusCode == HttpStatusCode.BadRequest)
            {
                throw new EvrinorException();
            }

            if (apiException.StatusCode == HttpStatusCode.Forbidden)
            {
                throw new UnauthorizedAccessException();
            }

            if (apiException.StatusCode == HttpStatusCode.NotFound)
            {
                throw new InvalidOperationException();
            }

        }

        protected void CompleteJourneyErrorHandeling(ApiException apiException)
        {
            // Same mapping as ReleaseJourneyErrorHandeling: 401 for access and 403 for an invalid
            // operation.
            if (apiException.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw new UnauthorizedAccessException();
            }

            if (apiException.StatusCode == HttpStatusCode.Forbidden)
            {
                throw new InvalidOperationException();
            }
        }

        protected void BasicErrorHandeling(ApiException apiException)
        {
            // The default mapping for most calls. Only 405 carries the response content into
            // EvrinorException; the other mapped codes throw with no message. Codes not listed
            // here return normally, and what happens next is up to ExecuteRestCall.
            switch (apiException.StatusCode)
            {
                case HttpStatusCode.BadRequest:
                    throw new EvrinorException();
                case HttpStatusCode.Unauthorized:
                    throw new UnauthorizedAccessException();
                case HttpStatusCode.Forbidden:
                    throw new UnauthorizedAccessException(); //This should actually be Forbidden exception, but the Core layer doesn't know anything about HttpStatusCode. Too microservice specific.
                case HttpStatusCode.NotFound:
                    throw new InvalidOperationException();
                case HttpStatusCode.MethodNotAllowed:
                    throw new EvrinorException(apiException.Content);
            }
            // Return the errors which were not explicitly catched here
            return;
        }
		#region Convert API/JSON objects to our model objects

		/// <summary>
		/// Converts the API response to a list of RouteOverview-objects
		/// </summary>
		/// <param name="response"></param>
		/// <returns></returns>
		public static IList<RouteOverview> CreateRouteOverviewList(ContinueResponse response)
		{
			// A null response means no routes and becomes an empty list, not an error.
			if (response == null)
			{
				return new List<RouteOverview>();
			}

			// Only an AVAILABLE response can be listed. GetRoutes passes a CONTINUE response
			// straight here and gets ArgumentException, whereas GetWorkingState checks the type
			// first.
			if (response.actionType != AVAILABLE_ACTIONTYPE)
			{
				throw new ArgumentException();
			}

			// An AVAILABLE response with no payload also becomes an empty list.
			if (response.action.payload == null)
			{
				return new List<RouteOverview>();
			}

			// Each journey in the payload becomes one RouteOverview, keeping the API's order.
			return new List<RouteOverview>(response.action.payload.Select(JourneyDTO.ConvertJourneyToRoute));
		}

		#endregion

		/// <summary>
		/// Decides what the app shows after a centre is picked: either a list of routes to choose
		/// from, or the single route already in progress.
		/// </summary>
		private async Task<WorkingState> GetWorkingState(Courier courier, ServiceCentre serviceCentre)
        {
            var service = await GetService();
            
            // The date code is the current local time converted to milliseconds and cast to ulong,
            // so the working state is asked for as of now.
            var continueResponse = await ExecuteRestCall(() => 
                service.GetJourneys(serviceCentre.Country, 
                                    serviceCentre.Code,
                                    courier.Username,
                "EvrinorRestService.GetWorkingState",
                                    (ulong)Utils.ConvertToUnixTimeInMillisecondsUtc(DateTime.Now)), GetJourneysErrorHandeling, 
                                    "GetWorkingState");
            // A null response is logged and becomes an empty route list instead of an error.
            if (continueResponse == null)
            {
                LogService.Info("Get Journey returned an empty response. No Routes available.");
                return new WorkingState(new List<RouteOverview>());
            }

            // An AVAILABLE response becomes a list of routes to choose from.
            if (continueResponse.actionType == AVAILABLE_ACTIONTYPE)
            {
                return new WorkingState(CreateRouteOverviewList(continueResponse));
            }

            // Anything other than CONTINUE, or a CONTINUE response with no journeys, is rejected
            // with ArgumentException.
            if (continueResponse.actionType != CONTINUE_ACTIONTYPE || !continueResponse.action.payload.Any())
            {
                throw new ArgumentException();
            }

            // Only the first journey of the CONTINUE payload is used.
            return new WorkingState(continueResponse.action.payload.First().ConvertJourneyToRoute());
        }

        /// <summary>
        /// Gets the current cached service center from local storage.
        /// </summary>
        /// <returns>The cached service center.</returns>
        /// <exception cref="Evrinor.Core.Interfaces.SessionExpiredException">Thrown when no session is found. This prevents the App from expecting an exception from the service</exception>
        public async Task<ServiceCentre> GetCachedServiceCentre()
        {
            // The local cache is read only when the static field is null. After a successful read,
            // later calls return the in-memory value until SetCachedServiceCentre replaces it.
            if (_serviceCentre == null)
            {
                
                try
                {
                    // A missing key surfaces as KeyNotFoundException from the cache. It is caught
                    // below and turned into a SessionExpiredException.
                    _serviceCentre = await Mvx.Resolve<ILocalLiveCacheService>()
                        .GetObject<ServiceCentre>(SVC_SESSION_CACHE);
                }
                catch (KeyNotFoundException e)
                {
                    LogService.Info("No SVC was present in our cache. Indicating an expired session.");
                    throw new SessionExpiredException("No SVC was present in our cache. Indicating an expired session.", e);
                }
    
            }
            return _serviceCentre;
        }
   
        public async Task SetCachedServiceCentre(ServiceCentre value)
        {
            // A non-null centre is stored under the session key, and null invalidates that entry.
            if (value != null)
            {
                await Mvx.Resolve<ILocalLiveCacheService>().InsertObject(SVC_SESSION_CACHE, value);
            }
            else
            {
                await Mvx.Resolve<ILocalLiveCacheService>().InvalidateObject<ServiceCentre>(SVC_SESSION_CACHE);
            }

            // The static field is updated after the cache write, so a failed write leaves the old
            // in-memory value in place. After a null, the next GetCachedServiceCentre reads the
            // cache again.
            _serviceCentre = value;
        }

        public async Task<SimpleRoute> GetCachedSimpleRoute()
        {
            // Unlike the service centre, this route is not kept in memory, so every call reads the
            // cache.
            try
            {
                return await Mvx.Resolve<ILocalLiveCacheService>()
                    .GetObject<SimpleRoute>(_selectedRouteKey);
            }
            catch (KeyNotFoundException)
            {
                // A missing key becomes null rather than an exception, so callers treat "no
                // selected route" as a normal case.
                return null;
            }
        }
    }
}
