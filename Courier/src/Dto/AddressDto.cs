/*
 * Plain data holder for a postal address with its coordinates, mapped by property name because no
 * JSON names are set.
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto
{
    [ExcludeFromCodeCoverage]
    public class AddressDto
    {
        public string HouseNumber { get; set; }

        public string Postcode { get; set; }

        public string CountryCode { get; set; }

        public string StreetName { get; set; }

        public string HouseNumberAddition { get; set; }

        public string CityName { get; set; }

        /// <summary>
        /// Nested latitude and longitude pair; null when unset.
        /// </summary>
        public GeolocationDto Geolocation { get; set; }
    }
}
