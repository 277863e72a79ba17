/*
 * The unparsed address data for one stop: free address lines plus separate fields for receiver,
 * street, house number, building, postal code, district, city, country code and contact. Each
 * field can be set after construction except the address lines, which only the constructor or
 * serialization can set.
 */
namespace Evrinor.Core.Models
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    public class RawAddressDetails
    {
        /// <summary>
        /// Assigns every argument unchanged. A null addressLines argument therefore replaces the
        /// default empty list with null.
        /// </summary>
        public RawAddressDetails(IEnumerable<string> addressLines,
            string receiverName,
            string streetName,
            string houseNumber,
            string buildingName,
            string postalCode,
            string districtName,
            string cityName,
            string countryCode,
            string contactName)
        {
            AddressLines = addressLines;
            ReceiverName = receiverName;
            StreetName = streetName;
            HouseNumber = houseNumber;
            BuildingName = buildingName;
            PostalCode = postalCode;
            DistrictName = districtName;
            CityName = cityName;
            CountryCode = countryCode;
            ContactName = contactName;
        }

        public RawAddressDetails() { }

        /// <summary>
        /// Starts as an empty list, so an instance built with the parameterless constructor can be
        /// enumerated without a null check.
        /// </summary>
        [DataMember(Name = "AddressLines")]
        public IEnumerable<string> AddressLines { get; private set; } = new List<string>();

        [DataMember]
        public string ReceiverName { get; set; }

        [DataMember]
        public string StreetName { get; set; }

        [DataMember]
        public string HouseNumber { get; set; }

        [DataMember]
        public string BuildingName { get; set; }

        [DataMember]
        public string PostalCode { get; set; }

        [DataMember]    
        public string DistrictName { get; set; }

        [DataMember]
        public string CityName { get; set; }

        [DataMember]
        public string CountryCode { get; set; }

        [DataMember]
        public string ContactName { get; set; }

    }
}
