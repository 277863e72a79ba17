using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Courier.Dto.Survey.Basic.Answer
{
    [ExcludeFromCodeCoverage]
    public abstract class Answer
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// Typed as object, so the subclass chooses the shape of the serialized value.
        /// </summary>
        [JsonProperty(PropertyName = "value")]
        public object Value { get; set; }

        // Do not rename. Otherwise JSON deserialization will fail since it depends on it.
        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        /// <summary>
        /// Type is taken from the runtime class name, for example "TextAnswer"; renaming a subclass
        /// changes the JSON.
        /// </summary>
        protected Answer()
        {
            Type = GetType().Name;
        }
    }
}
