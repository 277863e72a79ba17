/*
 * Extension methods that turn a REST Parcels response into core models. Tour legs are grouped by
 * location into DeliveryAddress objects, and the start and end points become StartEndLocation
 * objects. ParcelComparer decides which legs share a group, and GroupedParcelDTO builds each
 * group's address.
 */
namespace Evrinor.Service.Refit.Dtos
{
    using System.Collections.Generic;
    using System.Linq;

    using Core.Models;

    using Location = Core.Models.Location;
    using Evrinor.Service.Refit.RestObjects;

    public static class ParcelsDTO
    {
        public static IEnumerable<DeliveryAddress> ToDeliveryAddress(this Parcels parcelsToConvert)
        {
            return ConvertParcelsToDeliveryAddress(parcelsToConvert);
        }

        private static IEnumerable<DeliveryAddress> ConvertParcelsToDeliveryAddress(Parcels parcelsToConvert)
        {
            // Groups whose first parcel is done come first, since descending puts true before
            // false. Ties are broken by the ascending distance of the first parcel. The query is
            // lazy: grouping and conversion run again on each enumeration and produce new objects
            // each time.
            return parcelsToConvert.TourLegs.GroupBy(x => x, new ParcelComparer())
                .Select(y => y.ToList())
                .OrderByDescending(x => x.First().Done)
                .ThenBy(x => x.First().Distance)
                .Select(GroupedParcelDTO.ConvertParcelToDeliveryAddress);
        }

        /// <summary>
        /// Converts the start location of parcels into a RouteOverview.StartLocation object.
        /// </summary>
        /// <param name="parcelsToConvert">pakketten om te reiken</param>
        /// <returns>StartLocation object</returns>
        public static StartEndLocation ConvertParcelsToStartLocation(this Parcels parcelsToConvert)
        {
            return ConvertLocationToAddress(parcelsToConvert.StartLocation, StartEndLocationType.StartLocation);
        }

        /// <summary>
        /// Converts the end location of parcels into a RouteOverview.EndLocation object.
        /// </summary>
        /// <param name="parcelsToConvert">pakketten om te reiken</param>
        /// <returns>EndLocation object</returns>
        public static StartEndLocation ConvertParcelsToEndLocation(this Parcels parcelsToConvert)
        {
            return ConvertLocationToAddress(parcelsToConvert.EndpointLocation, StartEndLocationType.EndLocation);
        }

        private static StartEndLocation ConvertLocationToAddress(RestObjects.Location location, StartEndLocationType type)
        {
            // A missing location gives null, not an empty StartEndLocation.
            if (location == null)
            {
                return null;
            }

            return new StartEndLocation(new GeoLocation(location.Latitude, location.Longitude),
                location.Address,
                type);
        }
    }
}
