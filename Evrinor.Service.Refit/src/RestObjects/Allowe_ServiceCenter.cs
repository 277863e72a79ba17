/*
 * JSON shapes for a country and the service centres permitted in it. Each centre also carries its
 * own country code, and the attributes fix the camelCase wire names.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evrinor.Service.Refit.RestObjects
{
    public class PermittedServiceCentre
    {
        [JsonProperty("serviceCentreCode")]
        public string ServiceCentreCode { get; set; }

        [JsonProperty("serviceCentreName")]
        public string ServiceCentreName { get; set; }

        [JsonProperty("countryCode")]
        public string CountryCode { get; set; }
    }

    public class AllowedServiceCenters
    {
        [JsonProperty("countryCode")]
        public string CountryCode { get; set; }

        [JsonProperty("permittedServiceCentres")]
        public IList<PermittedServiceCentre> PermittedServiceCentres { get; set; }
    }
}
