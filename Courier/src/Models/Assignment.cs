/*
 * Immutable record of one assignment; the constructor fixes every value, and get-only properties
 * read them. Units is a read-only list of Units values. The survey link is kept both as an id and
 * as a separate HasSurvey flag.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Courier.Models
{
    /// <summary>
    /// One task at a route item: what to do, for whom, and the survey that completes it.
    /// </summary>
    public class Assignment
    {
        public Assignment(
            string id,
            AssignmentType type,
            string surveyId,
            bool hasSurvey,
            bool completed,
            IReadOnlyList<Units> units,
            bool alcoholCheckRequired,
            string onRouteInstructions,
            string onSiteInstructions,
            Location.Location location,
            string receiverName,
            string phoneNumber)
        {
            Id = id;
            Type = type;
            SurveyId = surveyId;
            // HasSurvey is stored exactly as passed in; it is not derived from whether SurveyId is
            // set.
            HasSurvey = hasSurvey;
            Completed = completed;
            Units = units;
            HasAlcohol = alcoholCheckRequired;
            OnRouteInstructions = onRouteInstructions;
            OnSiteInstructions = onSiteInstructions;
            Location = location;
            ReceiverName = receiverName;
            PhoneNumber = phoneNumber;
        }

        public string Id { get; }

        public AssignmentType Type { get; }

        public string SurveyId { get; }

        public bool HasSurvey { get; }

        public bool Completed { get; }

        public IReadOnlyList<Units> Units { get; }

        /// <summary>
        /// Newtonsoft.Json reads and writes this property as "alcoholCheckRequired", the same name
        /// as the constructor parameter that fills it. Renaming the C# property therefore leaves
        /// the JSON name unchanged.
        /// </summary>
        [JsonProperty("alcoholCheckRequired")]
        public bool HasAlcohol { get; }

        public string OnRouteInstructions { get; }

        public string OnSiteInstructions { get; }

        public Location.Location Location { get; }

        public string ReceiverName { get; }

        public string PhoneNumber { get; }
    }
}
