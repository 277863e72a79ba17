/*
 * Request body that sends a Google geocode result for a manually added stop, whether the stop is a
 * pickup, and an optional delivery window. The four-argument constructor chains to the
 * two-argument one first, then converts both window bounds with
 * Utils.ConvertToUnixTimeInMillisecondsUtc.
 */
using Newtonsoft.Json;
using Evrinor.Core.Models.Utils;
using System;

namespace Evrinor.Service.Refit.RestObjects
{
    public class ManualRouteDetails
    {
        public ManualRouteDetails(GoogleGeocodeResponse googleResponse, DateTimeOffset? deliveryBeforeUtc, DateTimeOffset? deliveryAfterUtc, bool isPickup)
            : this(googleResponse, isPickup)
        {
            DeliveryAfter = Utils.ConvertToUnixTimeInMillisecondsUtc(deliveryAfterUtc);
            DeliveryBefore = Utils.ConvertToUnixTimeInMillisecondsUtc(deliveryBeforeUtc);
        }

        public ManualRouteDetails(GoogleGeocodeResponse googleResponse, bool isPickup)
        {
            this.GeocodeReponse = googleResponse;
            this.IsPickup = isPickup;
        }

        [JsonProperty(PropertyName = "googleGeocode")]
        public GoogleGeocodeResponse GeocodeReponse { get; private set; }

        [JsonProperty(PropertyName = "deliveryBefore")]
        public double? DeliveryBefore { get; private set; }

        [JsonProperty(PropertyName = "deliveryAfter")]
        public double? DeliveryAfter { get; private set; }

        [JsonProperty(PropertyName = "isPickup")]
        public bool IsPickup { get; private set; }
    }
}
