using Newtonsoft.Json;

namespace Courier.Models
{
    /// <summary>
    /// Where a route starts, with the survey to fill in before driving, if any.
    /// </summary>
    public class StartLocation
    {
        public StartLocation(string id, Location.Location location, string survey)
        {
            Id = id;
            Location = location;
            SurveyId = survey;
        }

        public string Id { get; }

        public Location.Location Location { get; }

        [JsonProperty("survey")]
        public string SurveyId { get; }
    }
}
