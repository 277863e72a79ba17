/*
 * Response with an action type and an action whose journey payload is accepted either as a JSON
 * array or as a single object.
 */
namespace Evrinor.Service.Refit.RestObjects
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public class ContinueResponse
    {
        public string actionType { get; set; }
        public Action action { get; set; }

        public class Action
        {
            [JsonConverter(typeof(SingleValueArrayConverter<Journey>))]
            public List<Journey> payload { get; set; }
        }
    }
}
