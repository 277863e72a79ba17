/*
 * Records an arrival: when it happened, where the device was, and which assignment ids it covers,
 * serialized under explicit JSON names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Courier.Dto
{
    [ExcludeFromCodeCoverage]
    public class ArrivalDto
    {
        [JsonProperty(PropertyName = "identifier")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "arrivalTime")]
        public DateTimeOffset ArrivalTime { get; set; }

        [JsonProperty(PropertyName = "capturedGeolocation")]
        public CapturedGeolocationDto CapturedGeolocation { get; set; }

        /// <summary>
        /// Holds assignment identifiers as strings, not full assignment objects.
        /// </summary>
        [JsonProperty(PropertyName = "assignments")]
        public List<string> Assignments { get; set; }
    }
}
