namespace Evrinor.Core.Models
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Geo location.
    /// </summary>
    [DataContract]
    public class GeoLocation
    {
        #region Properties

        /// <summary>
        /// Latitaude as recieved from the Google Api.
        /// </summary>
        [DataMember]
        public double Latitude { get; set; }

        /// <summary>
        /// Longitude as recieved from the Google API.
        /// </summary>
        [DataMember]
        public double Longitude { get; set; }
        /// <summary>
        /// Heading in degrees when known, otherwise null.
        /// </summary>
        [DataMember]
        public double? Course { get; set; }
        /// <summary>
        /// CourierLocation stores this as UTC; other callers may leave it null.
        /// </summary>
        [DataMember]
        public DateTime? TimeStamp { get; set; }
        #endregion

        #region Constructors

        public GeoLocation() { }
        public GeoLocation(double latitude, double longitude, DateTime? timeStamp = null, double? course = null)
        {
            this.Latitude = latitude;
            this.Longitude = longitude;
            this.TimeStamp = timeStamp;
            this.Course = course;
        }
        #endregion
    }
}
