/*
 * One match from a geocoding lookup: the address split into components, one formatted line, a
 * geometry with coordinates and areas, a place identifier and type tags. All of these are mapped
 * from snake_case keys.
 */
namespace Evrinor.Core.Models
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    public class GeocodingResult
    {
        public GeocodingResult()
        {
        }

        [DataMember(Name = "address_components")]
        public IList<AddressComponent> AddressComponents { get; set; }

        [DataMember(Name = "formatted_address")]
        public string FormattedAddress { get; set; }

        [DataMember(Name = "geometry")]
        public Geometry Geometry { get; set; }

        /// <summary>
        /// Read from the partial_match key; it stays false when that key is absent.
        /// </summary>
        [DataMember(Name = "partial_match")]
        public bool IsPartialMatch { get; set; }

        [DataMember(Name = "place_id")]
        public string PlaceId { get; set; }

        [DataMember(Name = "types")]
        public IList<string> Types { get; set; }
    }
}
