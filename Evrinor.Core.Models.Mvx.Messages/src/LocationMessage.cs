/*
 * Carries a latitude/longitude fix through the MvvmCross messenger and can convert it to a
 * GeoLocation.
 */
using MvvmCross.Plugin.Messenger;

using System;

namespace Evrinor.Core.Models.Mvx.Messages
{
    public partial class LocationMessage : MvxMessage
    {
        public LocationMessage(object sender, double lat, double lng, DateTime timeStamp = default(DateTime)) : base(sender)
        {
            Lng = lng;
            Lat = lat;
            TimeStamp = timeStamp;
        }

        /// <summary>
        /// A timestamp left at its default becomes the local DateTime.Now at the moment of
        /// conversion, not the time the message was sent.
        /// </summary>
        public GeoLocation ToGeoLocation() => new GeoLocation(Lat, Lng, TimeStamp == default(DateTime)? DateTime.Now: TimeStamp, null);
    }
}
