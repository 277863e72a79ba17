/*
 * Builds one core DeliveryAddress from a group of REST parcels that share a location, and rewrites
 * a sequence of delivery addresses into values relative to the previous stop. The address, route
 * details, sequence number, delivered time and group-level durations come from the first parcel.
 * Each parcel becomes a core Parcel with its place in the group, time constraints, units and
 * remark. Parcel creation resolves the settings service and a localized text through MvvmCross, so
 * the Mvx container must be set up before conversion. UpdateParcelWithRelativeTimes expects
 * addresses in route order and changes them in place.
 */
namespace Evrinor.Service.Refit.Dtos
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Collections.ObjectModel;

    using Core.Interfaces;
    using Core.Models;
    using Core.Models.Utils;

    using Converters;

    using MvvmCross;
    using MvvmCross.Localization;
    using Location = Core.Models.Location;

    public static class GroupedParcelDTO
    {
        /// <summary>
        /// Converts a list of parcels with identical location
        /// </summary>
        public static DeliveryAddress ConvertParcelToDeliveryAddress(IList<RestObjects.Parcel> parcelsToConvert)
        {
            // First throws on an empty list, so callers must pass at least one parcel.
            var first = parcelsToConvert.First();

            var deliveryAddress = new DeliveryAddress(new Collection<Parcel>(CreateParcels(parcelsToConvert).ToList()),
                GetGroupIdentifier(parcelsToConvert), CreateAddress(first),
                CreateRouteDetails(first), sequenceNumber: GetSequenceNumber(first),
                deliveredTime: ConvertDeliveryTimeUtc(first))
            {
                // Null, zero or negative seconds give null here. In CreateParcels, zero per-parcel
                // seconds become TimeSpan.Zero instead.
                DrivingTime = first.DrivingTime > 0 ? TimeSpan.FromSeconds(first.DrivingTime.Value) : (TimeSpan?)null,
                ServiceDuration = first.ServiceDuration > 0 ? TimeSpan.FromSeconds(first.ServiceDuration.Value) : (TimeSpan?)null,
            };

            return deliveryAddress;
        }

        private static DateTimeOffset? ConvertDeliveryTimeUtc(RestObjects.Parcel restParcel)
        {
            // ClientDoneTime is read as Unix milliseconds; a null value gives null.
            return restParcel.ClientDoneTime.HasValue
                ? new DateTimeOffset?(Utils.UnixTimeInMilisecondsToDateTimeUtc(restParcel.ClientDoneTime.Value))
                : null;
        }

        private static Address CreateAddress(RestObjects.Parcel parcelToConvert)
        {
            // Without a geocoded location the whole address is null, even when raw address details
            // exist.
            if (parcelToConvert.GeocodeLocation == null)
            {
                return null;
            }

            var readableAddressName = parcelToConvert.GeocodeLocation.LocationName;
            string houseNumber;
            string houseNumberAddition;

            var streetName = parcelToConvert.GeocodeLocation.StreetName;
            var zipCode = parcelToConvert.GeocodeLocation.PostalCode;
            SplitHouseNumberAndAddition(parcelToConvert.GeocodeLocation, out houseNumber, out houseNumberAddition);

            return new Address(
                new GeoLocation(
                    parcelToConvert.GeocodeLocation.Latitude,
                    parcelToConvert.GeocodeLocation.Longitude),
                new ReadableAddress(readableAddressName, zipCode, streetName, houseNumber, houseNumberAddition),
                ConvertRawAddressDetails(parcelToConvert.RawAddressDetails));
        }

        private static void SplitHouseNumberAndAddition(RestObjects.Location location, out string houseNumber, out string houseNumberAddition)
        {
            //we receive something like "26 bus" and want "26" + "bus"
            houseNumber = "";
            houseNumberAddition = "";

            if (string.IsNullOrEmpty(location.StreetNumber))
            {
                return;
            }

            // The pattern can match an empty string at position 0, so the match succeeds for any
            // input. A street number that does not start with digits gives an empty group 1.
            var match = Regex.Match(location.StreetNumber, @"(\d+)?");
            if (!match.Success)
            {
                return;
            }

            // Worked example: for "26 bus", group 1 is "26" and the addition is the rest, " bus",
            // leading space included. For "A12", the number is "" and the addition is "A12".
            if (match.Groups[1].Value.Length < location.StreetNumber.Length)
            {
                houseNumberAddition = location.StreetNumber.Remove(0, match.Groups[1].Value.Length);
            }

            // The pattern has one group, so Groups.Count is 2 and group 1's digits, or an empty
            // string, always become the house number.
            if (match.Groups.Count > 1)
            {
                houseNumber = match.Groups[1].Value;
            }
        }

        private static RouteD CreateRouteDetails(RestObjects.Parcel parcelToConvert)
        {
            // Done parcels get no route details. For any other parcel, ArrivalTime must have a
            // value, because .Value throws on null.
            if (parcelToConvert.Done)
            {
                return null;
            }

            // ArrivalTime is taken as seconds and ExpectedArrivalTime as Unix milliseconds.
            return new RouteD(TimeSpan.FromSeconds(parcelToConvert.ArrivalTime.Value),
                parcelToConvert.Distance,
                Utils.UnixTimeInMilisecondsToDateTimeUtc(parcelToConvert.ExpectedArrivalTime));
        }

        private static IEnumerable<Parcel> CreateParcels(IList<RestObjects.Parcel> parcelsToConvert)
        {
            // The Select below is lazy, and the caller's ToList runs it once, so these three
            // objects are shared by every parcel in the group.
            var baseTextSource = new MvxLanguageBinder("Evrinor", "BaseViewModel");
            var settingsService = Mvx.Resolve<IEvrinorSettingsService>();
            var timeConstraintConverter = new TimeConstraintConverter();

            // idx gives a 1-based NumberInGroup. For example, the second of three parcels gets 2
            // of 3. Payment joins amount and currency with a space.
            return parcelsToConvert.Select((p, idx) =>
            {
                var constraints = p.TimeConstraints.Select(timeConstraintConverter.Convert);

                return new Parcel(p.ParcelId, p.RawAddress, CreateLocationRemark(p), constraints.ToList(),
                        CreateUnits(p.Units).ToList(), baseTextSource.GetText("ParcelRemarkPlaceholder"), settingsService.ShowUnformattedAddress)
                {
                    Payment =
                        p.PaymentInformation != null
                            ? $"{p.PaymentInformation.Amount} {p.PaymentInformation.Currency}"
                            : null,
                    Shelf = p.ShelveLocationCode,
                    NumberInGroup = idx + 1,
                    TotalInGroup = parcelsToConvert.Count,
                    DrivingTime = p.DrivingTime.HasValue ? TimeSpan.FromSeconds(p.DrivingTime.Value) : (TimeSpan?)null,
                    ServiceDuration = p.ServiceDuration.HasValue ? TimeSpan.FromSeconds(p.ServiceDuration.Value) : (TimeSpan?)null,
                    DeliveryType = p.Pickup ? DeliveryType.Pickup : DeliveryType.Delivery,
                };
            });
        }

        private static IEnumerable<Unit> CreateUnits(IList<RestObjects.Unit> unitsToConvert)
        {
            // Null or empty input gives an empty list, so the caller's ToList never receives null.
            if (unitsToConvert == null || unitsToConvert.Count == 0)
            {
                return new List<Unit>();
            }

            return unitsToConvert.Select(p => new Unit(p.UnitName, p.Retrieve, p.Deliver));
        }

        private static string CreateLocationRemark(RestObjects.Parcel parcelToConvert)
        {
            // Booking summary lines, when present and non-empty, take precedence over the geocode
            // remark and are joined one per line.
            if (parcelToConvert.Extensions != null && parcelToConvert.Extensions.ROUTEDETAIL_BOOKING != null &&
                parcelToConvert.Extensions.ROUTEDETAIL_BOOKING.Summary.Any())
            {
                return string.Join(Environment.NewLine, parcelToConvert.Extensions.ROUTEDETAIL_BOOKING.Summary);
            }

            // Only trailing newline characters are trimmed; a missing GeocodeLocation gives null.
            return parcelToConvert.GeocodeLocation?.Remark?.TrimEnd(Environment.NewLine.ToCharArray());
        }

        /// <summary>
        /// Creates a GroupIdentifier by generating a hash over the parcelids
        /// </summary>
        internal static string GetGroupIdentifier(IList<RestObjects.Parcel> parcelsToConvert)
        {
            // The identifier is Utils.GetOrderIndependentHashCode over the parcel ids, turned into
            // a string.
            return Utils.GetOrderIndependentHashCode(parcelsToConvert.Select(x => x.ParcelId)).ToString();
        }

        private static int GetSequenceNumber(RestObjects.Parcel parcelToConvert)
        {
            // A missing GeocodeLocation or GroupedAs gives sequence number 0.
            return parcelToConvert.GeocodeLocation?.GroupedAs ?? 0;
        }

        /// <summary>
        /// Convert DeliveryAddress with absolute times and distances to relative times/distances where first entry = 0
        /// </summary>
        /// <param name="listWithAbsoluteTimes">list with absolute times</param>
        /// <returns>list with relative times</returns>
        public static IEnumerable<DeliveryAddress> UpdateParcelWithRelativeTimes(IEnumerable<DeliveryAddress> listWithAbsoluteTimes)
        {
            IList<DeliveryAddress> newList = new List<DeliveryAddress>();
            DeliveryAddress previousDeliveryAddress = null;
            foreach (var deliveryAddress in listWithAbsoluteTimes)
            {
                //drivingtime calculation
                deliveryAddress.RelativeDrivingTime = (deliveryAddress.DrivingTime - previousDeliveryAddress?.DrivingTime) ?? deliveryAddress.DrivingTime;

                var routeDetails = deliveryAddress.Details;

                //distance calculation
                if (routeDetails != null && previousDeliveryAddress?.Details != null)
                {
                    // For example, 5200 m after 3000 m gives 2200 m.
                    var relativeDistanceInMeters = routeDetails.AbsoluteDistance.Meters - previousDeliveryAddress.Details.AbsoluteDistance.Meters;

                    var serviceDurationInSeconds = (int?) null;

                    if (routeDetails.AbsoluteArrival != null && previousDeliveryAddress.Details.AbsoluteArrival != null)
                    {
                        // Arrival offsets are cut to whole seconds before subtracting. For
                        // example, 1500 s after 900 s gives 600. If either arrival is missing, the
                        // value stays null and null is passed to SecondsToTimeSpan.
                        serviceDurationInSeconds = ((int)routeDetails.AbsoluteArrival.Value.TotalSeconds) -
                                          ((int)previousDeliveryAddress.Details.AbsoluteArrival.Value.TotalSeconds);
                    }

                    deliveryAddress.Details = new RouteD(Utils.SecondsToTimeSpan(serviceDurationInSeconds),
                        routeDetails.AbsoluteArrival, relativeDistanceInMeters,
                        routeDetails.AbsoluteDistance.Meters, routeDetails.ExpectedArrivalTime);
                }

                // The next iteration reads this already-updated object, including any RouteD built
                // above.
                previousDeliveryAddress = deliveryAddress;
                newList.Add(deliveryAddress);
            }

            // The returned list holds the same, now changed, objects in input order.
            return newList;
        }

        private static RawAddressDetails ConvertRawAddressDetails(RestObjects.RawAddressDetails rawAddressDetails)
        {
            if (rawAddressDetails == null)
            {
                return null;
            }

            return new RawAddressDetails(
                rawAddressDetails.AddressLines,
                rawAddressDetails.ReceiverName,
                rawAddressDetails.StreetName,
                rawAddressDetails.HouseNumber,
                rawAddressDetails.BuildingName,
                rawAddressDetails.PostCode,
                rawAddressDetails.DistictName,
                rawAddressDetails.CityName,
                rawAddressDetails.CountryCode,
                rawAddressDetails.ContactName
            );
        }
    }
}
