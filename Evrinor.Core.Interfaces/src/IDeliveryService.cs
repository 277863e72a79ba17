/*
 * Declares the delivery operations for a route, on top of IEvrinorService: fetching and updating a
 * Route, reading stop details and the end location, claiming and resolving addresses,
 * recalculating from a new position, cleansing addresses and adding stops from geocoding results,
 * storing survey answers, and sending locations. Every member returns a Task, and the route fetch
 * and update calls take a CancellationToken.
 */
using System;
using Evrinor.Core.Models;
using System.Threading.Tasks;
using System.Threading;
using Evrinor.Core.Models.Navigation;
using Evrinor.Core.Models.Interface;

namespace Evrinor.Core.Interfaces
{
	public interface IDeliveryService : IEvrinorService
	{
		Task<Route> GetRoute(string name, string code, ulong routeDateCode, CancellationToken cancellationToken);
		/// <summary>
		/// This overload takes no route identity, unlike the one below, which takes name, code and
		/// date code; both take a caller name, and the second also takes an optional task id.
		/// </summary>
		Task<Route> UpdateRoute(CancellationToken cancellationToken, string callerName);
		Task<Route> UpdateRoute(string name, string code, ulong routeDateCode, CancellationToken cancellationToken, string callerName, int? taskId = null);

		Task<SimpleRoute> GetCachedSimpleRoute();

		Task UpdateParcel(Parcel parcelToUpdate);

		Task<DeliveryAddress> GetDeliveryDetails(string deliveryAddressId, CancellationToken cancellationToken);
		Task<string> GetNextAddress(string deliveryAddressId);
		Task<StartEndLocation> GetEndLocation();

		Task<bool> ClaimAddress(DeliveryAddress deliveryAddress);
		Task<DeliveryAddress> GetClaimedAddres();
		Task<bool> IsAddressCurrentAddress(string stopIdentifier);
		Task<bool> MarkAsResolved(DeliveryAddress deliveryAddress, GeoLocation deliveryLocation, bool outOfSequence);
		Task<bool> MarkAsUnresolved(DeliveryAddress deliveryAddress);

		/// <summary>
		/// The three overloads recalculate from a DeliveryAddress, from a GeoLocation, or from a
		/// readable address with latitude and longitude.
		/// </summary>
		Task RecalculateRouteFromGivenPosition(DeliveryAddress deliveryAddressTo);
		Task RecalculateRouteFromGivenPosition(GeoLocation alternativeGeolocation);
		Task RecalculateRouteFromGivenPosition(string address, double latitude, double longitude);
		Task SetEndPointLocation(string address, double latitude, double longitude);
		Task<IUncleansedStop> RetreiveTanglingLegById(string routeName, string routeCode, string LegID, CancellationToken cancellationToken);
		Task CleanseAddress(string parcelId, GeocodingResult geocodingResult);

		Task EditStartEndLocation(StartEndLocationType startEndLocationType, GeocodingResult geocodingResult);

		Task AddNewStop(GeocodingResult geocodingResult, DateTimeOffset? deliveryBeforeUtc, DateTimeOffset? deliveryAfterUtc, DeliveryType actionType);

		Task StoreSurveyAnswers(string parcelId, SurveyAnswers surveryAnswers);
		Task StoreRouteSurveyAnswers(SurveyAnswers surveyAnswers);
		Task<SurveyAnswers> GetRouteSurveyAnswers();
		Task DeleteRouteSurveyAnswers();

		/// <summary>
		/// Sends a batch of GeoLocations tagged with the user name and the route's name, code and
		/// date.
		/// </summary>
		Task SendLocations(string username, string routeName, string routeCode, ulong routeDate, System.Collections.Generic.IEnumerable<GeoLocation> locations);

		Task GetLatestRouteStatusAndSendAnUpdateMessage(string name, string code, ulong routeDateCode, CancellationToken cancellationToken, string callerName = null, int? taskId = null);
	}
}
