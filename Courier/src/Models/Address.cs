/*
 * Immutable postal address: six strings set once in the constructor and read through get-only
 * properties. The house number and its addition are separate text parts, and the country is kept
 * as a code.
 */
namespace Courier.Models
{
    public class Address
    {
        public Address(string streetName, string houseNumber, string houseNumberAddition, string postcode, string cityName, string countryCode)
        {
            StreetName = streetName;
            HouseNumber = houseNumber;
            HouseNumberAddition = houseNumberAddition;
            Postcode = postcode;
            CityName = cityName;
            CountryCode = countryCode;
        }

        public string StreetName { get; }

        public string HouseNumber { get; }

        public string HouseNumberAddition { get; }

        public string Postcode { get; }

        public string CityName { get; }

        public string CountryCode { get; }
    }
}
