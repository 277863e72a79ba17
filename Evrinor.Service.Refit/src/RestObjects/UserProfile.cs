/*
 * User preferences exchanged with the service: theme, language, location sharing and whether a
 * parcel's raw address is shown. The attributes set the JSON names, e.g. language for
 * ApplicationLanguage.
 */
using Newtonsoft.Json;

namespace Evrinor.Service.Refit.RestObjects
{
    public class UserProfile
    {
        [JsonProperty(PropertyName = "theme")]
        public string Theme { get; set; }

        [JsonProperty(PropertyName = "language")]
        public string ApplicationLanguage { get; set; }

        [JsonProperty(PropertyName = "locationSharingEnabled")]
        public bool ShareLocation { get; set; }

        [JsonProperty(PropertyName = "showParcelRawAddress")]
        public bool ShowParcelRawAddress { get; set; }
    }
}
