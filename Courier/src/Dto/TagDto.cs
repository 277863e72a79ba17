/*
 * Tag with a type; its id maps to the JSON name "Identifier".
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Courier.Dto
{
    [ExcludeFromCodeCoverage]
    public class TagDto
    {
        [JsonProperty("Identifier")]
        public string Id { get; set; }

        public TagTypeDto Type { get; set; }
    }
}
