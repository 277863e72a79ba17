/*
 * Request body that reports a courier's captured GPS positions for one route, identified by
 * username, service centre, route code and route date. Each CourierLocation is one timestamped fix
 * with an optional course.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evrinor.Service.Refit.RestObjects
{
    public class CourierLocations
    {
        [JsonProperty(PropertyName = "username")]
        public string UserName { get; set; }
        [JsonProperty(PropertyName = "serviceCentreCode")]
        public string ServiceCentreCode { get; set; }
        [JsonProperty(PropertyName = "routeName")]
        public string RouteName { get; set; }
        [JsonProperty(PropertyName = "routeCode")]
        public string RouteCode { get; set; }
        [JsonProperty(PropertyName = "routeManageDate")]
        public DateTimeOffset RouteDate { get; set; }
        [JsonProperty(PropertyName = "locations")]
        public IEnumerable<CourierLocation> Locations { get; set; }

        public CourierLocations(string userName, string serviceCentreCode, string routeName, string routeCode, DateTime routeDate, IEnumerable<CourierLocation> locations)
        {
            this.UserName = userName;
            this.ServiceCentreCode = serviceCentreCode;
            this.RouteName = routeName;
            this.RouteCode = routeCode;
            // The DateTime argument converts implicitly to DateTimeOffset, which takes its offset
            // from DateTime.Kind: a Utc value gets offset zero, while a Local or Unspecified value
            // gets the machine's local offset, so pass UTC times to avoid a shifted route date.
            this.RouteDate = routeDate;
            this.Locations = locations;
        }
    }

    public class CourierLocation
    {
        [JsonProperty(PropertyName = "captureMoment")]
        public DateTimeOffset CaptureMoment { get; set; }
        [JsonProperty(PropertyName = "latitude")]
        public double Latitude { get; set; }
        [JsonProperty(PropertyName = "longitude")]
        public double Longitude { get; set; }
        /// <summary>
        /// Nullable because a fix may come without a heading.
        /// </summary>
        [JsonProperty(PropertyName = "course")]
        public double? Course { get; set; }

        public CourierLocation(double latitude, double longitude, DateTime captureMoment, double? course)
        {
            this.Latitude = latitude;
            this.Longitude = longitude;
            // Uses the same implicit DateTime to DateTimeOffset conversion as RouteDate, so the
            // Kind of captureMoment decides its offset.
            this.CaptureMoment = captureMoment;
            this.Course = course;
        }
    }
}
