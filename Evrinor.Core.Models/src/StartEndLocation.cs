/*
 * A route's start or end point, with a coordinate, the address as raw text and a type saying which
 * end it is. It implements IPresentableRouteDetailItem and always answers HasReceiverName with
 * false.
 */
namespace Evrinor.Core.Models
{
    using Models.Interface;
    using System.Runtime.Serialization;

    [DataContract]
    public class StartEndLocation : IPresentableRouteDetailItem
    {
        public StartEndLocation() { }
        public StartEndLocation(GeoLocation geoLocation, string rawAddress, StartEndLocationType type)
        {
            this.GeoLocation = geoLocation;
            this.RawAddress = rawAddress;
            this.Type = type;
        }

        [DataMember]
        public GeoLocation GeoLocation { get; set; }

        [DataMember]
        public StartEndLocationType Type { get; set; }

        [DataMember]
        public string RawAddress { get; set; }
        /// <summary>
        /// Not in use for start or end points
        /// </summary>
        public bool HasReceiverName => false;
    }

}
