/*
 * Declares the asynchronous contract for a courier's session and routes: logging in and out,
 * choosing a service centre, listing and loading routes, claiming, starting or unclaiming them,
 * recording parcel delivery, relocating start and end points, adding or fixing addresses, and
 * uploading location tracks. Most route operations identify a route by name, code and a numeric
 * routeDateCode. Every method returns a Task, so callers await both results and failures.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evrinor.Core.Models;
using Evrinor.Core.Models.Interface;

namespace Evrinor.Service.Refit
{
    public interface IEvrinorRestService
    {
        /// <summary>
        /// A read-only string; the two-argument Login overload instead takes a base address as a
        /// parameter.
        /// </summary>
        string BaseUrl { get; }
        Task<ServiceCentre> GetCachedServiceCentre();
        Task CheckHealth();
        Task<LoginResult> Login(Courier courier);
        Task<LoginResult> Login(Courier courier, string baseUrl);
        Task Logout();
      
        /// <summary>
        /// date is nullable and optional, so routes can be requested with no date at all; the token
        /// defaults to none.
        /// </summary>
        Task<IList<RouteOverview>> GetRoutes(ulong? date = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// callerName and cancellationToken have no defaults, so every call site must pass them;
        /// only taskId is optional.
        /// </summary>
        Task<Route> GetRoute(string name, string code, ulong routeDateCode, CancellationToken cancellationToken, string callerName, int? taskId = null); 

        Task<IEnumerable<IUncleansedStop>> GetTanglingLegs(string name, string code, CancellationToken cancellationToken);
        
        Task ClaimRoute(string name, string code, ulong routeDateCode, string extraPayload = null);
        Task StartRoute(string name, string code, ulong routeDateCode, string extraPayload = null); 
        /// <summary>
        /// UnclaimRoute takes questionaryAnswers where ClaimRoute and StartRoute take extraPayload;
        /// all three default to null.
        /// </summary>
        Task UnclaimRoute(string name, string code, ulong routeDateCode, string questionaryAnswers = null);

        Task SetDeliveredState(string name, string code, ulong routeDateCode, string parcelId, bool delivered, IList<RestObjects.LegExtension> extensions, GeoLocation deliveryLocation);
        /// <summary>
        /// Same as the overload above, plus a second GeoLocation, geoLocationForRecalculation, kept
        /// separate from deliveryLocation.
        /// </summary>
        Task SetDeliveredState(string name, string code, ulong routeDateCode, string parcelId, bool delivered, IList<RestObjects.LegExtension> extensions, GeoLocation deliveryLocation, GeoLocation geoLocationForRecalculation);

        /// <summary>
        /// Unlike SetDeliveredState, the caller passes the courier, the service centre and the
        /// delivery time explicitly, as cachedUser, cachedSvc and deliveredDateTime.
        /// </summary>
        Task ExecuteSetDeliveredState(string name, string code, ulong routeDateCode, string parcelId, bool delivered, Courier cachedUser, ServiceCentre cachedSvc, IList<RestObjects.LegExtension> extensions, System.DateTime deliveredDateTime, GeoLocation deliveryLocation);

        Task<IList<ServiceCentre>> GetServiceCentres(CancellationToken cancellationToken);
        Task<WorkingState> SetServiceCentre(ServiceCentre serviceCentre);

        Task RelocateJourney(string name, string code, ulong routeDateCode, string address, double latitude, double longitude);
        Task RelocateEndPointJourney(string name, string code, ulong routeDateCode, string address, double latitude, double longitude);

        Task AddNewAddress(string name, string code, GeocodingResult geocodingResult, System.DateTimeOffset? deliveryBeforeUtc, System.DateTimeOffset? deliveryAfterUtc, DeliveryType actionType);
        Task SolveUncleansedAddress(string parcelId, GeocodingResult geocodingResult);
        Task EditStartEndLocation(string name, string code, ulong routeDateCode, StartEndLocationType startEndLocationType, GeocodingResult geocodingResult);

        /// <summary>
        /// Identifies the route by plain strings and routeDate rather than by a Courier and
        /// routeDateCode.
        /// </summary>
        Task SendLocations(string username, string serviceCentreCode, string routeName, string routeCode, ulong routeDate, IEnumerable<GeoLocation> locations);
    }
}
