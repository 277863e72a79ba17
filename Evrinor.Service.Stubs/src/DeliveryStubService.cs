/*
 * Serves a fixed in-memory delivery route. GetRoute builds a list of delivery addresses once,
 * combines it with the overview returned by the resolved route service, and caches the resulting
 * Route. Later calls read or change that cached state: claiming an address, marking addresses
 * resolved or unresolved, looking up details and finding the next stop. GetRoute and each resolve
 * or unresolve reset the claimed address to the first undelivered address. Survey answers for each
 * parcel are kept in a static dictionary and copied onto parcels when details are read, while
 * recalculation, cleansing, stop editing and a few lookups throw NotSupportedException.
 */
using MvvmCross;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using Evrinor.Core.Models.Interface;
using Evrinor.Core.Models.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Evrinor.Service.Stubs
{
    /// <summary>
    /// The delivery stub service.
    /// </summary>
    public class DeliveryStubService : BaseStubService, IDeliveryService
    {
        /// <summary>
        /// Represents the delay during which the stub list service will mimic delay.
        /// </summary>
        private const int _delay = 1000;
        /// <summary>
        /// Holds the route built by the last GetRoute call and is null until then. GetNextAddress
        /// and GetEndLocation tolerate null, and GetDeliveryDetails builds the route itself when it
        /// finds null.
        /// </summary>
        private Route _route;
        private IRouteService _routeService;
        /// <summary>
        /// Holds the current claimed address: either one of the cached entries or whatever
        /// ClaimAddress was given. GetRoute, MarkAsResolved and MarkAsUnresolved overwrite it.
        /// </summary>
        private DeliveryAddress _claimedAddress;
        /// <summary>
        /// Built once by the first GetRoute and kept for the life of the instance, so the random
        /// GUID group identifiers stay stable across later calls. Every method that reads this list
        /// needs GetRoute to have run first.
        /// </summary>
        private List<DeliveryAddress> _deliveries;

        /// <summary>
        /// Gets the route service.
        /// </summary>
        /// <value>The route logic.</value>
        protected IRouteService RouteService
        {
            get
            {
                // Resolved on first access and cached; GetRoute is its only user in this class.
                _routeService = _routeService ?? Mvx.Resolve<IRouteService>();
                return _routeService;
            }
        }

        /// <summary>
        /// Claims the address.
        /// </summary>
        /// <param name="deliveryAddress">Delivery address.</param>
        /// <returns>True if address can be claimed successfully</returns>
        public Task<bool> ClaimAddress(DeliveryAddress deliveryAddress)
        {
            // Stores the reference without checking that it belongs to the route, and always
            // reports success. The next GetRoute, MarkAsResolved or MarkAsUnresolved replaces it
            // with the first undelivered cached address.
            _claimedAddress = deliveryAddress;
            return Task.FromResult(true);
        }

        /// <summary>
        /// Gets the claimed address.
        /// </summary>
        /// <returns>The claimed address.</returns>
        public Task<DeliveryAddress> GetClaimedAddres()
        {
            return Task.FromResult(_claimedAddress);
        }

        /// <summary>
        /// Determines whether the stop identifier is the current address.
        /// </summary>
        /// <returns><c>true</c> if the address matches current claimed address;otherwise, <c>false</c>.</returns>
        /// <param name="stopIdentifier">Stop identifier of the delivery address.</param>
        public async Task<bool> IsAddressCurrentAddress(string stopIdentifier)
        {
            var claimedAddress = await GetClaimedAddres();
            // No claim exists before GetRoute or ClaimAddress has run. After a mark call with
            // every address delivered the claim is also null, and that case answers false.
            if (claimedAddress == null)
            {
                return false;
            }

            // Matching uses GroupIdentifier, the key that GetNextAddress and GetDeliveryDetails
            // also use. The comparison is ordinal and case-sensitive: a claim with id "abc"
            // matches only "abc".
            return claimedAddress.GroupIdentifier == stopIdentifier;
        }

        /// <summary>
        /// Gets the idof next delivery address.
        /// </summary>
        /// <returns>The next address.</returns>
        /// <param name="deliveryAddressId">Delivery address identifier.</param>
        public Task<string> GetNextAddress(string deliveryAddressId)
        {
            try
            {
                // Without a route or address list, or when no undelivered address follows, control
                // falls through to the empty-string result instead of returning null.
                if (_route != null && _route.DeliveryAddresses != null)
                {
                    // SkipWhile drops only the leading run of entries whose GroupIdentifier equals
                    // the given id, and the first undelivered entry after that is taken. For
                    // example, with [A, B, C] where B is delivered and the id is A's: A is
                    // skipped, B is passed over, and C's id is returned.
                    var nextAddress = _route.DeliveryAddresses
                                       .SkipWhile(elem => elem.GroupIdentifier == deliveryAddressId)
                                       .FirstOrDefault(elem => !elem.Delivered);

                    if (nextAddress != null)
                    {
                        return Task.FromResult(nextAddress.GroupIdentifier);
                    }
                }
            }
            catch (Exception)
            {
            }

            // Any exception raised while scanning is swallowed and also leads here.
            return Task.FromResult(string.Empty);
        }

        /// <summary>
        /// Gets the end location, or null if none can be retreived.
        /// </summary>
        /// <returns>Route end location</returns>
        public Task<StartEndLocation> GetEndLocation()
        {
            // Null until GetRoute has built the route.
            return Task.FromResult(_route?.EndLocation);
        }

        /// <summary>
        /// Gets the name of the route.
        /// </summary>
        /// <value>The name of the route.</value>
        public string RouteName
        {
            // Set only by GetRoute, together with RouteCode and RouteDateCode. GetDeliveryDetails
            // replays these three values when it must build the route itself.
            get;
            private set;
        }

        /// <summary>
        /// Gets the code of the route.
        /// </summary>
        /// <value>The code of the route.</value>
        public string RouteCode
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the route date code.
        /// </summary>
        /// <value>The route date code.</value>
        public ulong RouteDateCode
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns a fixed simple route.
        /// </summary>
        /// <returns>The simple route.</returns>
        public Task<SimpleRoute> GetCachedSimpleRoute()
        {
            // Creates a new fixed SimpleRoute on every call, stamped with the current UTC time and
            // independent of any route loaded by GetRoute.
            return Task.FromResult(new SimpleRoute("Rtd", "1", 0, RecalculationState.Completed, DateTimeOffset.UtcNow));
        }

       /// <summary>
        /// Gets the route.
        /// </summary>
        /// <param name="name">Identifier name of the route.</param>
        /// <param name="code">Identifier code of the route.</param>
        /// <param name="routeDateCode">Route date code</param>
        /// <returns>Route object.</returns>
        public async Task<Route> GetRoute(string name, string code, ulong routeDateCode, CancellationToken cancellationToken)
        {
            // Remembered so that GetDeliveryDetails can later rebuild the route with the same
            // arguments.
            RouteName = name;
            RouteCode = code;
            RouteDateCode = routeDateCode;

            LogService.InfoFormat("Receiving route for {0},{1}", name, code);

          // Only the first call creates the address list. Later calls reuse it, which keeps
          // delivered state and group identifiers across reloads.
          if (this._deliveries == null)
          {
            // just to stupidly store some in memory cache
            var address1 = "De Meern, 3454PV, Kerkstraat, 30, ";
            var address2 = "Galsabex Depot Best, Tormentil 10, 5684PK Best";

            // Holds seventeen parcels at indexes 0 to 16: five general parcels, a couple entry at
            // 5, five pickups at 6 to 10, five deliveries at 11 to 15, and a decouple entry at 16.
            // The GetRange calls below depend on this order.
            var parcels = new List<Parcel>();
            parcels.Add(
                new Parcel("pakket 1", address1) { Remark="Laden items: 0\r\nLossen items: 2\r\nAanbellen: Nee\r\nDiscreet: Nee" ,Shelf="L2"});
            
            parcels.Add(
                new Parcel("Barcode xyzzz1234",address1) { Remark="Laden items: 1\r\nLossen items: 2\r\nAanbellen: Nee\r\nDiscreet: Nee",Shelf="R2"});
            
            parcels.Add(
                new Parcel("Flap 1337",address1) { Remark="Laden items: 1\r\nLossen items: 1\r\nAanbellen: Nee\r\nDiscreet: Nee",Shelf="R1"});

                 parcels.Add(
                new Parcel("Pakket 2",address1) { Remark="Laden items: 1\r\nLossen items: 1\r\nAanbellen: Ja\r\nDiscreet: Nee"});

            parcels.Add(
                new Parcel("Pakket 4.1",address1) { Remark="Laden items: 2\r\nLossen items: 2\r\nAanbellen: Nee\r\nDiscreet: Ja",Shelf="L4"});

                 parcels.Add(
                new Parcel("50710__couple20170503","Voorbeeld Vervoer B.V.,Voorbeeldwal 1, 1234 AB VOORBEELDSTAD") { Remark="couple"});



             parcels.Add(
                new Parcel("50710_138946_pickup20170503",address1) { Remark="pickup 3"});
            
                  parcels.Add(
                new Parcel("50710_138944_pickup20170503",address1) { Remark="pickup 6"});
           
               parcels.Add(
                new Parcel("50710_138849_pickup20170503",address1) { Remark="pickup 3"});
            

               parcels.Add(
                new Parcel("50710_139552_pickup20170503",address1) { Remark="pickup 3"});
            

             parcels.Add(
                new Parcel("50710_139063_pickup20170503",address1) { Remark="pickup 5"});
            


             // The five delivery parcels carry their position in one group of five through
             // NumberInGroup and TotalInGroup.
             parcels.Add(
                new Parcel("50710_138849_deliver20170503",address2) { Remark="deliver 3", TotalInGroup=5, NumberInGroup=1});
            
              parcels.Add(
                new Parcel("50710_138944_deliver20170503",address2) { Remark="deliver 6", TotalInGroup=5, NumberInGroup=2});
            
           
             parcels.Add(
                new Parcel("50710_138946_deliver20170503",address2) { Remark="deliver 3", TotalInGroup=5, NumberInGroup=3});
            

              parcels.Add(
                new Parcel("50710_139063_deliver20170503",address2) { Remark="deliver 5", TotalInGroup=5, NumberInGroup=4});
            


           
             parcels.Add(
                new Parcel("50710_139552_deliver20170503",address2) { Remark="deliver 3", TotalInGroup=5, NumberInGroup=5});
            

            parcels.Add(
                new Parcel("50710__decouple20170503",address1) { Remark="decouple"});

            // Resolved from the MvvmCross container while the list is built. Every parcel goes
            // through its UpdateParcel with null for the other two arguments, and the returned
            // objects, not the originals, fill the addresses.
            var customerLogic = Mvx.Resolve<IEvrinorCustomerLogic>();

            var translatedParcels = parcels.Select(parcel => customerLogic.UpdateParcel(parcel, null, null)).ToList();

            // Builds thirteen addresses, the first holding all seventeen parcels. GetRange copies
            // only the list, so addresses share parcel objects: GetRange(2,3) holds parcels 2, 3
            // and 4 at three addresses, and a change to one of those parcels shows at each.
            _deliveries = new List<DeliveryAddress>
            {
              new DeliveryAddress(
                  translatedParcels,
                  Guid.NewGuid().ToString(),
                  new Address(
                      new GeoLocation(52.087092,5.040954),
                      new ReadableAddress("De Meern", "3454PV", "Kerkstraat", "30"),
                      GenerateRawAddressDetails()),
                  GenerateDetails(),
                  11),
              new DeliveryAddress(
                  translatedParcels.GetRange(2,2),
                  Guid.NewGuid().ToString(),
                  new Address(
                      new GeoLocation(52.083084,5.029110),
                      new ReadableAddress("De Meern", "3454PV", "Kerkstraat", "31"),
                      GenerateRawAddressDetails()),
                  GenerateDetails(),
                  22),
              new DeliveryAddress(
                  translatedParcels.GetRange(3,1),
                  Guid.NewGuid().ToString(),
                  new Address(
                      new GeoLocation(52.075593,5.038937),
                      new ReadableAddress("De Meern", "3454PV", "Kerkstraat", "32"),
                      GenerateRawAddressDetails()),
                  GenerateDetails(),
                  33),
              new DeliveryAddress(
                  translatedParcels.GetRange(3,2),
                  Guid.NewGuid().ToString(),
                  new Address(
                      new GeoLocation(52.072112,5.055245),
                      new ReadableAddress("De Meern", "3454PV", "Kerkstraat", "33"),
                      GenerateRawAddressDetails()),
                  GenerateDetails(),
                  4),
              new DeliveryAddress(
                  translatedParcels.GetRange(0,1),
                  Guid.NewGuid().ToString(),
                  new Address(
                      new GeoLocation(52.078617,5.058240),
                      new ReadableAddress("De Meern", "3454PV", "Kerkstraat", "34"),
                      GenerateRawAddressDetails()),
                  GenerateDetails(),
                  5),
              new DeliveryAddress(
                  translatedParcels.GetRange(2,1),
                  Guid.NewGuid().ToString(),
                  new Address(
                      new GeoLocation(52.081880,5.059795),
                      new ReadableAddress("De Meern", "3454PV", "Kerkstraat", "35"),
                      GenerateRawAddressDetails()),
                  GenerateDetails(),
                  66),
              new DeliveryAddress(
                  translatedParcels.GetRange(2,3),
                  Guid.NewGuid().ToString(),
                  new Address(
                      new GeoLocation(52.082009,5.053455),
                      new ReadableAddress("De Meern", "3454PV", "Kerkstraat", "36"),
                      GenerateRawAddressDetails()),
                  GenerateDetails(),
                  7),
              new DeliveryAddress(
                  translatedParcels.GetRange(2,3),
                  Guid.NewGuid().ToString(),
                  new Address(
                      new GeoLocation(52.082009,5.053455),
                      new ReadableAddress("De Meern", "3454PV","Kerkstraat",  "37"),
                      GenerateRawAddressDetails()),
                  GenerateDetails(),
                  7),
              new DeliveryAddress(
                  translatedParcels.GetRange(2,3),
                  Guid.NewGuid().ToString(),
                  new Address(
                      new GeoLocation(52.082009,5.053455),
                      new ReadableAddress("De Meern", "3454PV","Kerkstraat",  "38"),
                      GenerateRawAddressDetails()),
                  GenerateDetails(),
                  77),
              new DeliveryAddress(
                  translatedParcels.GetRange(5,1),
                  Guid.NewGuid().ToString(),
                  new Address(
                      new GeoLocation(52.082009,5.053455),
                      new ReadableAddress("De Meern", "3454PV","Kerkstraat",  "38"),
                      GenerateRawAddressDetails("Couple it! BV")),
                  GenerateDetails(),
                  77),
              new DeliveryAddress(
                  translatedParcels.GetRange(6,5),
                  Guid.NewGuid().ToString(),
                  new Address(
                      new GeoLocation(52.082009,5.053455),
                      new ReadableAddress("De Meern", "3454PV","Kerkstraat",  "38"),
                      GenerateRawAddressDetails("Pick me up")),
                  GenerateDetails(),
                  77),
              new DeliveryAddress(
                  translatedParcels.GetRange(11,5),
                  Guid.NewGuid().ToString(),
                  new Address(
                      new GeoLocation(52.082009,5.053455),
                      new ReadableAddress("De Meern", "3454PV","Kerkstraat",  "38"),
                      GenerateRawAddressDetails("GALSABEX Depot (afleveren!)")),
                  GenerateDetails(),
                  77),
              new DeliveryAddress(
                  translatedParcels.GetRange(16,1),
                  Guid.NewGuid().ToString(),
                  new Address(
                      new GeoLocation(52.082009,5.053455),
                      new ReadableAddress("De Meern", "3454PV","Kerkstraat",  "38"),
                      GenerateRawAddressDetails("Decouple me gently")),
                  GenerateDetails(),
                  77)
            };
          }

          // simulate communication delay
          await Task.Delay(_delay);

          // GetRouteOverview is a base class which again is the same as the route - so it is no problem to pass it here.
          var route = await RouteService.GetRouteOverview(name, code, routeDateCode, cancellationToken);

            LogService.InfoFormat("Providing route {0},{1},{2}", name, code, routeDateCode);

            // Runs before the route is rebuilt and resets the claim to the first undelivered
            // cached address, discarding any address set through ClaimAddress.
            UpdateClaimedAddress();

            // A single location object is built and passed twice to the Route constructor.
            var endLocation = new StartEndLocation(new GeoLocation(51.21, 26.24), "Voorbeeldweg 1, De Meern, Nederland", StartEndLocationType.Manual);

            // Each call replaces the cached route with a new Route over the same address list,
            // wrapping the overview returned by the route service.
            _route = new Route(route, _deliveries, endLocation, endLocation);
            return _route;
        }

        /// <summary>
        /// Updates the route.
        /// </summary>
        /// <returns>Task.</returns>
        public Task<Route> UpdateRoute(CancellationToken cancellationToken, string callerName)
        {
            // Both overloads ignore their arguments and return the cached route unchanged, which
            // is null before GetRoute.
            return Task.FromResult(_route);
        }

        /// <summary>
        /// Updates the route.
        /// </summary>
        /// <returns>Task.</returns>
        public Task<Route> UpdateRoute(string name, string code, ulong routeDateCode, CancellationToken cancellationToken, string callerName, int? taskId = null)
        {
            return Task.FromResult(_route);
        }

        /// <summary>
        /// Claims the first address that is not delivered yet.
        /// </summary>
        private void UpdateClaimedAddress()
        {
            // Picks the first undelivered entry in list order, or null when every address is
            // delivered. It needs the address list that GetRoute builds.
            _claimedAddress = _deliveries.FirstOrDefault(d => !d.Delivered);
        }

        /// <summary>
        /// Generates the details.
        /// </summary>
        /// <returns>The details.</returns>
        private RouteD GenerateDetails()
        {
            // Random.Next(0, 1) has an exclusive upper bound and always yields 0, so both spans
            // have zero hours and 0 to 29 minutes. For example, Next(0, 30) returning 12 gives
            // 00:12:00. The two numeric arguments are fixed at 10.
            return new RouteD(
                new TimeSpan((int)Math.Floor((decimal)new Random().Next(0, 1)), (int)Math.Floor((decimal)new Random().Next(0, 30)), 0),
                new TimeSpan((int)Math.Floor((decimal)new Random().Next(0, 1)), (int)Math.Floor((decimal)new Random().Next(0, 30)), 0),
                10,
                10,
                null);
        }



        /// <summary>
        ///     Mark address as delivered.
        /// </summary>
        /// <returns>True if operation was successful, false otherwise</returns>
        public async Task<bool> MarkAsResolved(DeliveryAddress deliveryAddress, GeoLocation deliveryLocation, bool outOfSequence)
        {
            // Waits the fixed one-second delay before touching any state.
            await Task.Delay(_delay);

            LogService.InfoFormat("Marked address as resolved {0}", deliveryAddress.GroupIdentifier);

            // Lookup is by GroupIdentifier, not by reference, so a separate object with the same
            // id still updates the cached entry. An unknown id returns false and changes nothing.
            var deliveryItem = _deliveries.Where(c => c.GroupIdentifier == deliveryAddress.GroupIdentifier).FirstOrDefault();

            if (deliveryItem == null)
            {
                return false;
            }

            // Stamps the current UTC time on the cached entry, then moves the claim to the first
            // undelivered address.
            deliveryItem.DeliveredTimeUtc = DateTimeOffset.UtcNow;
            UpdateClaimedAddress();
            return true;
        }

        /// <summary>
        /// Marks the address as unresolved.
        /// </summary>
        /// <returns><c>true</c>, if address as unresolved was marked, <c>false</c> otherwise.</returns>
        /// <param name="deliveryAddress">Delivery address.</param>
        public async Task<bool> MarkAsUnresolved(DeliveryAddress deliveryAddress)
        {
            await Task.Delay(_delay);

            LogService.InfoFormat("Marked address as unresolved {0}", deliveryAddress.GroupIdentifier);

            var deliveryItem = _deliveries.Where(c => c.GroupIdentifier == deliveryAddress.GroupIdentifier).FirstOrDefault();

            if(deliveryItem == null)
            {
                return false;
            }

            // Clearing the timestamp reverses what MarkAsResolved set; the claim is then picked
            // again from the list.
            deliveryItem.DeliveredTimeUtc = null;
            UpdateClaimedAddress();
            return true;
        }

        /// <summary>
        /// Updates the status of the parcel (to picked up or delivered) and adds information
        /// </summary>
        public Task UpdateParcel(Parcel parcelToUpdate)
        {
          // Completes at once without storing anything.
          return Task.Delay(0);
        }

        /// <summary>
        /// Gets the delivery details for the given order(in our case given group identifier).
        /// </summary>
        /// <param name="groupIdentifier">The group identifier.</param>
        /// <param name="cancellation">Cancellation token.</param>
        /// <returns>The delivery details.</returns>
        public async Task<DeliveryAddress> GetDeliveryDetails(string groupIdentifier, CancellationToken cancellation)
        {
            // Wait delay
            await Task.Delay(_delay);

            LogService.InfoFormat("Retreive delivery details {0}", groupIdentifier);

            // When no route is cached, the route is built from the values of the last GetRoute
            // call. If GetRoute never ran, these are null, null and zero.
            if(_route == null)
            {
                await GetRoute(RouteName, RouteCode, RouteDateCode, cancellation);
            }

            // The group identifier must match a cached address, because the loop reads Parcels
            // from the result directly.
            var deliveryAddress = _deliveries.FirstOrDefault(x => x.GroupIdentifier == groupIdentifier);
            foreach (var parcel in deliveryAddress.Parcels)
            {
                // Answers stored by StoreSurveyAnswers are copied onto matching parcels on every
                // read. Parcels are shared between addresses, so the answers show at each address
                // that holds them.
                if (surveyStorage.ContainsKey(parcel.ParcelId))
                {
                    parcel.SurveyAnswers = surveyStorage[parcel.ParcelId];
                }
            }
            return deliveryAddress;
        }


        /// <summary>
        /// Recalculates the route from given position.
        /// </summary>
        /// <returns>The route from given position.</returns>
        /// <param name="deliveryAddressTo">Delivery address to.</param>
        public Task RecalculateRouteFromGivenPosition(DeliveryAddress deliveryAddressTo)
        {
            // Recalculation, address cleansing, end-point changes and new stops are not supported
            // here and throw NotSupportedException.
            throw new NotSupportedException();
        }

        public Task RecalculateRouteFromGivenPosition(GeoLocation alternativeGeolocation)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Recalculates the route from given position
        /// </summary>
        /// <returns>The route from given position.</returns>
        /// <param name="address">Delivery address to.</param>
        /// <param name="latitude">Latitude.</param>
        /// <param name="longitude">Longitude.</param>
        public Task RecalculateRouteFromGivenPosition(string address, double latitude, double longitude)
        {
            throw new NotSupportedException();
        }

        public Task CleanseAddress(string parcelId, GeocodingResult geocodingResult)
        {
            throw new NotSupportedException();
        }

        public Task EditStartEndLocation(StartEndLocationType startEndLocationType, GeocodingResult geocodingResult)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Adding a stop throws as well, so the stop list stays the one built by GetRoute.
        /// </summary>
        public Task AddNewStop(GeocodingResult geocodingResult, DateTimeOffset? deliveryBefore, DateTimeOffset? deliveryAfter, DeliveryType actionType)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Defines the end point location already in the route calculation phase.
        /// </summary>
        /// <param name="address">Address.</param>
        /// <param name="latitude">Latitude.</param>
        /// <param name="longitude">Longitude.</param>
        public Task SetEndPointLocation(string address, double latitude, double longitude)
        {
            throw new NotSupportedException();
        }

        public Task SendLocations(string username, string routeName, string routeCode, ulong routeDate, IEnumerable<GeoLocation> locations)
        {
          // Discards the locations and completes at once.
          return Task.Delay(0);
        }

        /// <summary>
        /// Static, so every instance shares these answers for the lifetime of the process; entries
        /// are keyed by parcel id.
        /// </summary>
        private static Dictionary<string, SurveyAnswers> surveyStorage = new Dictionary<string, SurveyAnswers>();
        public Task StoreSurveyAnswers(string parcelId, SurveyAnswers surveyAnswers)
        {
          // A later call with the same parcel id replaces the earlier answers.
          surveyStorage[parcelId] = surveyAnswers;
          return Task.FromResult<int>(0);
        }

        private static readonly Random _random = new Random();
        private static readonly object _syncLock = new object();
        private const String AllowedChars = "0123456789abcdefghijklmnopqrstuvwxyz";

        /// <summary>
        /// Builds a string of the given length from upper-case letters and digits; a length of zero
        /// gives an empty string. The lock serializes use of the shared Random, which is not
        /// thread-safe.
        /// </summary>
        private static string RandomString(int length)
        {
            lock (_syncLock)
            {
                return new string(Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", length)
                    .Select(s => s[_random.Next(s.Length)]).ToArray()).Trim();
                
            }
        }

        /// <summary>
        /// Only the receiver name varies. Every other field is a fixed placeholder, and the first
        /// argument is a new empty list.
        /// </summary>
        private static RawAddressDetails GenerateRawAddressDetails(string receiverName = "receiverName")
        {
            return new RawAddressDetails(
                new List<string>(),
                receiverName,
                "streetName",
                "0",
                "building",
                "postal",
                "district",
                "city",
                "country",
                "contact"
            );
        }

        /// <summary>
        /// Throws NotSupportedException, as does the status-update method below.
        /// </summary>
        public Task<IUncleansedStop> RetreiveTanglingLegById(string routeName, string routeCode, string LegID, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public Task GetLatestRouteStatusAndSendAnUpdateMessage(string name, string code, ulong routeDateCode, CancellationToken cancellationToken, string callerName = null, int? taskId = null)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Route-level survey answers are not kept: storing discards them, reading always yields
        /// null, and deleting does nothing.
        /// </summary>
        public Task StoreRouteSurveyAnswers(SurveyAnswers surveyAnswers)
        {
            return Task.FromResult<object>(null);
        }

        public Task<SurveyAnswers> GetRouteSurveyAnswers()
        {
            return Task.FromResult<SurveyAnswers>(null);
        }

        public Task DeleteRouteSurveyAnswers()
        {
            return Task.FromResult<Object>(null);
        }
    }
}
