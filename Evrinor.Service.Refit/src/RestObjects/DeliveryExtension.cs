/*
 * Wire format for survey answers delivered per parcel: a LegExtension ties a parcel id to a
 * DeliveredExtension, which holds the survey version and the dictionary of question id to value.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evrinor.Service.Refit.RestObjects
{
    public class DeliveredExtension
    {
        [JsonProperty(PropertyName = "extension")]
        public IDictionary<string, object> Extension { get; set; }

        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }

        /// <summary>
        /// values defaults to null, so an instance can be built from a version alone, leaving
        /// Extension null.
        /// </summary>
        public DeliveredExtension(string version, IDictionary<string, object> values = null)
        {
            this.Version = version;
            this.Extension = values;
        }
    }

    public class LegExtension
    {
        [JsonProperty(PropertyName = "legParcelId")]
        public string LegParcelId { get; set; }

        [JsonProperty(PropertyName = "extension")]
        public DeliveredExtension Extension { get; set; }

        public LegExtension(string legParcelId, DeliveredExtension deliveredExtension = null)
        {
            this.LegParcelId = legParcelId;
            this.Extension = deliveredExtension;
        }
    }
}
