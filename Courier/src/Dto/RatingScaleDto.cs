/*
 * Fixed 1-to-5 rating range; both values are constants, so the scale cannot be changed.
 */
using Newtonsoft.Json;

namespace Courier.Dto
{
    public class RatingScaleDto
    {
        [JsonProperty(PropertyName = "min")]
        public int Min => 1;

        [JsonProperty(PropertyName = "max")]
        public int Max => 5;
    }
}
