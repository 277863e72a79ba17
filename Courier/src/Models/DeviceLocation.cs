using System;
using Newtonsoft.Json;

namespace Courier.Models
{
    /// <summary>
    /// A fix reported by the device: where, when (UTC) and, when known, the heading in degrees.
    /// </summary>
    public class DeviceLocation
    {
        public DeviceLocation(Coordinates coordinates, DateTimeOffset locationTimeUtc, double? course)
        {
            Coordinates = coordinates;
            LocationTimeUtc = locationTimeUtc;
            Course = course;
        }

        public Coordinates Coordinates { get; }

        public DateTimeOffset LocationTimeUtc { get; }

        public double? Course { get; }
    }
}
