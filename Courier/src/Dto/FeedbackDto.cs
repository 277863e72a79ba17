/*
 * Feedback made of a numeric rating and free text, always sent together with a fixed rating scale.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Courier.Dto
{
    [ExcludeFromCodeCoverage]
    public class FeedbackDto
    {
        public FeedbackDto(int rating, string text)
        {
            Rating = rating;
            Text = text;
        }

        [JsonProperty(PropertyName = "rating")]
        public int Rating { get; set; }

        [JsonProperty(PropertyName = "text")]
        public string Text { get; set; }

        /// <summary>
        /// Getter-only and created with the object, so every FeedbackDto serializes min 1 and max
        /// 5.
        /// </summary>
        [JsonProperty(PropertyName = "ratingScale")]
        public RatingScaleDto RatingScale { get; } = new RatingScaleDto();
    }
}
