/*
 * Maps an Android Location fix onto DeviceLocation with its coordinates, fix time and optional
 * bearing.
 */
using System;
using Android.Locations;
using Courier.Droid.Converters.Interfaces;
using Courier.Models;

namespace Courier.Droid.Converters
{
    public class LocationConverter : ILocationConverter
    {
        public DeviceLocation ToDeviceLocation(Location location)
        {
            var coordinates = new Coordinates(location.Latitude, location.Longitude);
            // Location.Time is in epoch milliseconds, so the resulting offset is always zero
            // (UTC).
            var time = DateTimeOffset.FromUnixTimeMilliseconds(location.Time);
            double? bearing = location.HasBearing ? location.Bearing : null;

            return new DeviceLocation(coordinates, time, bearing);
        }
    }
}
