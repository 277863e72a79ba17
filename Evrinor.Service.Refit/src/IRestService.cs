/*
 * Declares the HTTP endpoints as a Refit interface, and Refit builds the client from it. It fills
 * each {placeholder} in a route from the parameter of the same name, serializes [Body] arguments
 * as the request body and hands CancellationToken arguments to the request rather than the URL.
 * Any other parameter becomes a query-string value, named by [AliasAs] where present. Many calls
 * come in pairs, where the V2 form adds a route-date value in the path or the query. With no
 * access modifier, the interface is internal to this assembly.
 */
using System.Collections.Generic;
using System.Threading;
using Refit;
using Evrinor.Core.Models;
using Evrinor.Service.Refit.RestObjects;
using GoogleGeocodeResponse = Evrinor.Service.Refit.RestObjects.GoogleGeocodeResponse;
using UserProfile = Evrinor.Service.Refit.RestObjects.UserProfile;

namespace Evrinor.Service.Refit
{
    /// <summary>
    /// This Accept header applies to every method, and method-level Headers attributes add to it,
    /// such as the Content-Type headers below.
    /// </summary>
    [Headers("Accept: application/json")]
    interface IRestService
    {
        /// <summary>
        /// Takes no arguments; on a non-success status Refit faults the task with an ApiException.
        /// </summary>
        [Get("/system/monitor/health")]
        System.Threading.Tasks.Task CheckHealth();

        /// <summary>
        /// Only countryCode fills the path; applicationToQuery goes out as the query value named
        /// application.
        /// </summary>
        [Get("/preferences/applications/{countryCode}")]
        System.Threading.Tasks.Task<UserProfile> GetUserProfile(string countryCode, [AliasAs("application")] string applicationToQuery,
            CancellationToken cancellationToken);

        /// <summary>
        /// callerName, startMoment and uniqueId are not in the route, so they travel as query
        /// values; startMoment and uniqueId are optional and default to null.
        /// </summary>
        [Get("/journey/available/{countryCode}/{serviceCentre}/{username}")]
        System.Threading.Tasks.Task<ContinueResponse> GetJourneys(string countryCode,
            string serviceCentre, string username, string callerName, ulong? startMoment = null, CancellationToken cancellationToken = new CancellationToken(), int? uniqueId = null);

        /// <summary>
        /// Shares its route with GetTourJournalV2, but sends no route date, takes no cancellation
        /// token and adds only the optional uniqueId to the query.
        /// </summary>
        [Get("/journey/tour/legs/{countryCode}/{serviceCentre}/{routeName}/{routeCode}/{username}")]
        System.Threading.Tasks.Task<Parcels> GetTourJournal(string countryCode, string serviceCentre, string routeName, string routeCode, string username, int? uniqueId = null);
        
        /// <summary>
        /// startMoment is required here and goes in the query string, unlike the optional one in
        /// GetJourneys.
        /// </summary>
        [Get("/journey/tour/{countryCode}/{serviceCentre}/{routeName}/{routeCode}")]
        System.Threading.Tasks.Task<Journey> GetJourney(string countryCode,
            string serviceCentre, string routeName, string routeCode, ulong startMoment, CancellationToken cancellationToken);

        /// <summary>
        /// routeDateCode is sent under the query name startMoment, the same name GetJourney and
        /// GetJourneys use; useISO8601, callerName and uniqueId are query values too.
        /// </summary>
        [Get("/journey/tour/legs/{countryCode}/{serviceCentre}/{routeName}/{routeCode}/{username}")]
        System.Threading.Tasks.Task<Parcels> GetTourJournalV2(string countryCode, string serviceCentre, string routeName, string routeCode,
                                                             [AliasAs("startMoment")]ulong routeDateCode, string username, bool useISO8601, CancellationToken cancellationToken, string callerName, int? uniqueId = null);

        /// <summary>
        /// This is the only call that returns a list, and the JSON response is read as a List of
        /// UncleansedStop.
        /// </summary>
        [Get("/journey/tour/tanglinglegs/{countryCode}/{serviceCentre}/{routeName}/{routeCode}")]
        System.Threading.Tasks.Task<List<UncleansedStop>> GetTourJournalTanglingLegs(string countryCode, string serviceCentre, string routeName, string routeCode, CancellationToken cancellationToken);
        
        /// <summary>
        /// The User is serialized as the request body; optionalPayload goes out as the query value
        /// extrapayload.
        /// </summary>
        [Put("/journey/tour/claim/{countryCode}/{serviceCentre}/{routeName}/{routeCode}")]
        System.Threading.Tasks.Task ClaimJourney(string countryCode, string serviceCentre, string routeName, string routeCode, [Body(BodySerializationMethod.Default)] User user, [AliasAs("extrapayload")] string optionalPayload = null);

        /// <summary>
        /// Shares its route with ClaimJourney. routeDateCode has no alias, so it appears in the
        /// query under its own name, unlike GetTourJournalV2 and ReleaseJourneyV2, which send it as
        /// startMoment.
        /// </summary>
        [Put("/journey/tour/claim/{countryCode}/{serviceCentre}/{routeName}/{routeCode}")]
        System.Threading.Tasks.Task ClaimJourneyV2(string countryCode, string serviceCentre, string routeName, string routeCode,
                                                  ulong routeDateCode, [Body(BodySerializationMethod.Default)] User user, [AliasAs("extrapayload")] string optionalPayload = null);

        [Put("/journey/tour/start/{countryCode}/{serviceCentre}/{routeName}/{routeCode}")]
        System.Threading.Tasks.Task StartJourney(string countryCode, string serviceCentre, string routeName, string routeCode, [Body(BodySerializationMethod.Default)] User user, [AliasAs("extrapayload")] string optionalPayload = null);
        
        /// <summary>
        /// Mirrors ClaimJourneyV2 against the start route and again sends routeDateCode under its
        /// own query name.
        /// </summary>
        [Put("/journey/tour/start/{countryCode}/{serviceCentre}/{routeName}/{routeCode}")]
        System.Threading.Tasks.Task StartJourneyV2(string countryCode, string serviceCentre, string routeName, string routeCode,
                                                  ulong routeDateCode, [Body(BodySerializationMethod.Default)] User user, [AliasAs("extrapayload")] string optionalPayload = null);
        
        /// <summary>
        /// AcceptJourney and ConfirmJourney below take only path values: no body, user or route
        /// date is sent.
        /// </summary>
        [Put("/journey/tour/accept/{countryCode}/{serviceCentre}/{routeName}/{routeCode}")]
        System.Threading.Tasks.Task AcceptJourney(string countryCode, string serviceCentre, string routeName, string routeCode);
        
        [Put("/journey/tour/confirm/{countryCode}/{serviceCentre}/{routeName}/{routeCode}")]
        System.Threading.Tasks.Task ConfirmJourney(string countryCode, string serviceCentre, string routeName, string routeCode);
        
        /// <summary>
        /// This DELETE carries the username in the path, where claim and start send the user in the
        /// body.
        /// </summary>
        [Delete("/journey/tour/release/{countryCode}/{serviceCentre}/{routeName}/{routeCode}/{username}")]
        System.Threading.Tasks.Task ReleaseJourney(string countryCode, string serviceCentre, string routeName, string routeCode, string username, [AliasAs("extrapayload")] string optionalPayload = null);

        [Delete("/journey/tour/release/{countryCode}/{serviceCentre}/{routeName}/{routeCode}/{username}")]
        System.Threading.Tasks.Task ReleaseJourneyV2(string countryCode, string serviceCentre, string routeName, string routeCode,
                                                    [AliasAs("startMoment")]ulong routeDateCode, string username, [AliasAs("extrapayload")] string optionalPayload = null);

        /// <summary>
        /// CompleteJourneyV2 below shares this route and adds routeDateCode as a query value;
        /// neither form sends a body.
        /// </summary>
        [Put("/journey/tour/complete/{countryCode}/{serviceCentre}/{routeName}/{routeCode}/{username}")]
        System.Threading.Tasks.Task CompleteJourney(string countryCode, string serviceCentre, string routeName, string routeCode, string username);
        
        [Put("/journey/tour/complete/{countryCode}/{serviceCentre}/{routeName}/{routeCode}/{username}")]
        System.Threading.Tasks.Task CompleteJourneyV2(string countryCode, string serviceCentre, string routeName, string routeCode, ulong routeDateCode, string username);

        /// <summary>
        /// planDate is a string that fills the last path segment, and the DeliveredState body is
        /// sent as JSON under the UTF-8 Content-Type above.
        /// </summary>
        [Headers("Content-Type: application/json; charset=utf-8")]
        [Post("/journey/tour/leg/deliveredOnDay/{countryCode}/{serviceCentre}/{routeName}/{routeCode}/{username}/{parcelId}/{planDate}")]
        System.Threading.Tasks.Task MarkPackageAsDelivered(string countryCode, string serviceCentre, string routeName, string routeCode, string username, string parcelId, string planDate, [Body]DeliveredState delivered);
        
        /// <summary>
        /// Puts the numeric routeDateCode in the path where the first form has the string planDate.
        /// The parameters are ordered differently from the route, which works because placeholders
        /// match by name.
        /// </summary>
        [Headers("Content-Type: application/json; charset=utf-8")]
        [Post("/journey/tour/leg/deliveredOnDay/{countryCode}/{serviceCentre}/{routeName}/{routeCode}/{username}/{parcelId}/{routeDateCode}")]
        System.Threading.Tasks.Task MarkPackageAsDeliveredV2(string countryCode, string serviceCentre, string routeName, string routeCode, ulong routeDateCode, string username, string parcelId, [Body]DeliveredState delivered);

        /// <summary>
        /// RelocateJourneyV2 below shares this route and sends the same RelocationRequest body,
        /// adding routeDateCode as a query value.
        /// </summary>
        [Headers("Content-Type: application/json; charset=utf-8")]
        [Post("/journey/tour/relocate/{countryCode}/{serviceCentre}/{routeName}/{routeCode}/{username}")]
        System.Threading.Tasks.Task RelocateJourney(string countryCode, string serviceCentre, string routeName, string routeCode, string username, [Body] RelocationRequest relocationRequest);
        
        [Headers("Content-Type: application/json; charset=utf-8")]
        [Post("/journey/tour/relocate/{countryCode}/{serviceCentre}/{routeName}/{routeCode}/{username}")]
        System.Threading.Tasks.Task RelocateJourneyV2(string countryCode, string serviceCentre, string routeName, string routeCode, ulong routeDateCode, string username, [Body] RelocationRequest relocationRequest);

        /// <summary>
        /// Targets the endpoint sub-route of relocate; its arguments and V2 pairing otherwise match
        /// RelocateJourney.
        /// </summary>
        [Headers("Content-Type: application/json; charset=utf-8")]
        [Post("/journey/tour/relocate/endpoint/{countryCode}/{serviceCentre}/{routeName}/{routeCode}/{username}")]
        System.Threading.Tasks.Task RelocateEndPointJourney(string countryCode, string serviceCentre, string routeName, string routeCode, string username,
            [Body] RelocationRequest relocationRequest);
        
        [Headers("Content-Type: application/json; charset=utf-8")]
        [Post("/journey/tour/relocate/endpoint/{countryCode}/{serviceCentre}/{routeName}/{routeCode}/{username}")]
        System.Threading.Tasks.Task RelocateEndPointJourneyV2(string countryCode, string serviceCentre, string routeName, string routeCode, ulong routeDateCode, string username,
            [Body] RelocationRequest relocationRequest);

        /// <summary>
        /// username is the only path value; the Courier segment is fixed in the route.
        /// </summary>
        [Get("/svc/serviceCentre/permissions/{username}/Courier")]
        System.Threading.Tasks.Task<AllowedServiceCenters> GetServiceCentres(string username, CancellationToken cancellationToken);

        /// <summary>
        /// These PUT bodies use a Content-Type without a charset, unlike the POST calls, and the
        /// using alias at the top pins GoogleGeocodeResponse to the RestObjects type.
        /// </summary>
        [Headers("Content-Type: application/json")]
        [Put("/journey/tour/leg/pickup/{countryCode}/{serviceCentre}/{routeName}/{routeCode}/{username}")]
        System.Threading.Tasks.Task AddPickupToJourney(string countryCode, string serviceCentre, string routeName, string routeCode, string username, [Body] GoogleGeocodeResponse googleResponse);

        [Headers("Content-Type: application/json")]
        [Put("/journey/tour/leg/manual/{countryCode}/{serviceCentre}/{routeName}/{routeCode}/{username}")]
        System.Threading.Tasks.Task AddAddressToJourney(string countryCode, string serviceCentre, string routeName, string routeCode, string username, [Body] ManualRouteDetails manualRouteDetails);

        /// <summary>
        /// The route is keyed only by country and parcel, with no service centre, route or user;
        /// the lowercase parcelid placeholder matches the parameter name.
        /// </summary>
        [Post("/journey/tour/leg/coordinates/{countryCode}/{parcelid}")]
        System.Threading.Tasks.Task CleansUnresolvableAddress(string countryCode, string parcelid, [Body] GoogleGeocodeResponse googleResponse);

        /// <summary>
        /// Has no path or query values, so all the data travels in the CourierLocations body.
        /// </summary>
        [Headers("Content-Type: application/json; charset=utf-8")]
        [Post("/tracking/location")]
        System.Threading.Tasks.Task SendCourierLocations([Body] CourierLocations locations);
    }
}
