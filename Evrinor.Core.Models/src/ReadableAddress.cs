/*
 * A street address split into city, postal code, street, house number and a house-number addition.
 * ToString renders the address as one labelled line, for example for logging.
 */
using System.Runtime.Serialization;

namespace Evrinor.Core.Models
{
    using System.Text;


    [DataContract]
    public class ReadableAddress
    {
        public ReadableAddress()
        {
        }

        /// <summary>
        /// The addition defaults to empty text, so callers without one can pass four arguments.
        /// </summary>
        public ReadableAddress(
            string city,
            string zipcode,
            string streetName,
            string houseNumber,
            string houseNumberAddition = "")
        {
            City = city;
            Zipcode = zipcode;
            StreetName = streetName;
            HouseNumber = houseNumber;
            HouseNumberAddition = houseNumberAddition;
        }

        #region Properties

        [DataMember(Name = "City")]
        public string City { get; set; }

        [DataMember(Name = "Zipcode")]
        public string Zipcode { get; set; }

        [DataMember(Name = "StreetName")]
        public string StreetName { get; set; }

        [DataMember(Name = "HouseNumber")]
        public string HouseNumber { get; set; }

        [DataMember(Name = "HouseNumberAddition")]
        public string HouseNumberAddition { get; set; }

        #endregion Properties

        #region Overridden Methods

        public override string ToString()
        {
            var stringValue = new StringBuilder();

            // Writes the five fields in a fixed labelled order. AppendFormat renders null
            // arguments as empty text, so an address with no addition ends with
            // "HouseNumberAddition=]".
            stringValue.AppendFormat(
                "Address: City={0}, Zipcode={1}, StreetName={2}, HouseNumber={3}, HouseNumberAddition={4}]", this.City,
                this.Zipcode, this.StreetName, this.HouseNumber, this.HouseNumberAddition);

            return stringValue.ToString();
        }

        #endregion Overridden Methods
    }
}
