namespace Evrinor.Core.Models
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Informs the server about the current location of the driver 
    /// </summary>
    [DataContract]

    public class CourierLocation 
    {
        
        
        

        /// <summary>
        /// Builds a position report; the route date travels as an unsigned number, in whatever
        /// encoding the caller uses.
        /// </summary>
        public CourierLocation(
      string username,
            string routeName,
            string routeCode,
            UInt64 routeDate,
            DateTime captureMoment,
            double latitude,
            double longitude,
            double? course)
        {
            UserName = username;
            this.RouteName = routeName;
            this.RouteCode = routeCode;
            this.RouteDate = routeDate;

            // SpecifyKind only relabels the value as UTC without shifting it, so the caller must
            // already pass a UTC moment; a local time would be reported off by the zone offset.
            captureMoment = DateTime.SpecifyKind( captureMoment, DateTimeKind.Utc);
            // Course is optional and stays null when the device gives no heading.
            this.Location = new GeoLocation( latitude, longitude,captureMoment, course);
        }

        public CourierLocation() { }

        #region Public Properties

        /// <summary>
        ///     Gets or sets the username of the courier.
        /// </summary>
        /// <value>The email.</value>
        [DataMember(Name = "UserName")]
        public string UserName { get; set; }

        /// <summary>
        ///     Gets or sets the name of the current route.
        /// </summary>
        [DataMember(Name = "RouteName")]
        public string RouteName { get; set; }

        [DataMember(Name = "RouteCode")]
        public string RouteCode { get; set; }

        [DataMember(Name = "RouteDate")]
        public UInt64 RouteDate { get; set; }

        /// <summary>
        ///     Gets or sets the location.
        /// </summary>
        [DataMember(Name = "Location")]
        public GeoLocation Location { get; set; }

        #endregion
    }

}
