/*
 * Bundles three views of one delivery location: a geographic point, a structured street address
 * and the raw address fields. All three are plain settable properties, and each is serialized by
 * data contract under its own property name.
 */
namespace Evrinor.Core.Models
{
    using System.Runtime.Serialization;

    [DataContract]
    public class Address
    {
        #region Properties

        [DataMember(Name = "GeoLocation")]
        public GeoLocation GeoLocation { get; set; }

        [DataMember(Name = "ReadableAddress")]
        public ReadableAddress ReadableAddress { get; set; }

        [DataMember(Name = "RawDetails")]
        public RawAddressDetails RawDetails { get; set; }

        #endregion
        #region Constructors

        public Address() { }

        public Address(GeoLocation geoLocation, ReadableAddress readableAddress, RawAddressDetails rawDetails)
        {
            GeoLocation    = geoLocation;
            ReadableAddress = readableAddress;
            RawDetails = rawDetails;
        }

        #endregion
    }
}
