/*
 * Maps a server address record to a location model that pairs optional map coordinates with a
 * postal address.
 */
using Courier.Converters.Dto.Interfaces;
using Courier.Dto;
using Courier.Models;
using Courier.Models.Location;

namespace Courier.Converters.Dto
{
    /// <summary>
    /// A missing address gives a location with neither coordinates nor address, and a missing
    /// geolocation one without coordinates.
    /// </summary>
    public class AddressDtoConverter : IAddressDtoConverter
    {
        public Location ToLocation(AddressDto addressDto)
        {
            if (addressDto == null)
            {
                return new Location(null, null);
            }

            // Coordinates come only from Geolocation, so a record with street fields but no
            // geolocation still yields a location without coordinates.
            var coordinates = addressDto.Geolocation != null
                ? new Coordinates(addressDto.Geolocation.Latitude, addressDto.Geolocation.Longitude)
                : null;
            // Each address part is passed on as given; this converter does not check for empty or
            // null parts.
            var address = new Address(
                addressDto.StreetName,
                addressDto.HouseNumber,
                addressDto.HouseNumberAddition,
                addressDto.Postcode,
                addressDto.CityName,
                addressDto.CountryCode);
            return new Location(coordinates, address);
        }
    }
}
