/*
 * Classes mirroring the JSON of a Google Geocoding API response, so it can be deserialized and
 * passed on, as ManualRouteDetails does. A response holds a status string and a list of results.
 * Each result has address components, a formatted address and a geometry, which is made of a point
 * location, its location type and two bounding boxes.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evrinor.Service.Refit.RestObjects
{
    public class AddressComponent
    {
        [JsonProperty("long_name")]
        public string LongName { get; set; }
        [JsonProperty("short_name")]
        public string ShortName { get; set; }
        [JsonProperty("types")]
        public IList<string> Types { get; set; }
    }   
    
    /// <summary>
    /// A rectangle given by its north-east and south-west corners; it is reused for both the bounds
    /// and the viewport of a geometry.
    /// </summary>
    public class Bounds
    {
        [JsonProperty("northeast")]
        public LatLongLocation Northeast { get; set; }
        [JsonProperty("southwest")]
        public LatLongLocation Southwest { get; set; }
    }

    public class LatLongLocation
    {
        [JsonProperty("lat")]
        public double Latitude { get; set; }
        [JsonProperty("lng")]
        public double Longitude { get; set; }
    }

    public class Geometry
    {
        [JsonProperty("bounds")]
        public Bounds Bounds { get; set; }
        [JsonProperty("location")]
        public LatLongLocation Location { get; set; }
        [JsonProperty("location_type")]
        public string LocationType { get; set; }
        [JsonProperty("viewport")]
        public Bounds Viewport { get; set; }
    }

    public class Result
    {
        [JsonProperty("address_components")]
        public IList<AddressComponent> AddressComponents { get; set; }
        [JsonProperty("formatted_address")]
        public string FormattedAddress { get; set; }
        [JsonProperty("geometry")]
        public Geometry Geometry { get; set; }
        /// <summary>
        /// A response without partial_match leaves this at false.
        /// </summary>
        [JsonProperty("partial_match")]
        public bool IsPartialMatch { get; set; }
        [JsonProperty("place_id")]
        public string PlaceId { get; set; }
        [JsonProperty("types")]
        public IList<string> Types { get; set; }
    }

    public class GoogleGeocodeResponse
    {
        [JsonProperty("results")]
        public IList<Result> Results { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }
    }
}
