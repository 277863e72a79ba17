/*
 * Position sample with the moment it was taken, sent under lowercase JSON names inside arrival,
 * completion and stop messages.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Courier.Dto
{
    [ExcludeFromCodeCoverage]
    public class CapturedGeolocationDto
    {
        [JsonProperty(PropertyName = "captureMoment")]
        public DateTimeOffset CaptureMoment { get; set; }

        [JsonProperty(PropertyName = "latitude")]
        public double Latitude { get; set; }

        [JsonProperty(PropertyName = "longitude")]
        public double Longitude { get; set; }

        /// <summary>
        /// Nullable, so a sample can carry no heading at all.
        /// </summary>
        [JsonProperty(PropertyName = "course")]
        public double? Course { get; set; }
    }
}
