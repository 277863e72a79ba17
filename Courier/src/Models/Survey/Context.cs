using System.Collections.Generic;

namespace Courier.Models.Survey
{
    /// <summary>
    /// Named values a survey is opened with; its conditions refer to them by name as they refer to
    /// the answers of inputs. Every context carries the survey's start time and its route.
    /// </summary>
    public abstract class Context
    {
        public const string SurveyStartUtcKey = "context_survey_start_utc";
        public const string RouteIdKey = "context_route_id";
        public const string CompanyIdKey = "context_company_id";
        public const string LatitudeKey = "context_coordinates_latitude";
        public const string LongitudeKey = "context_coordinates_longitude";

        private readonly IReadOnlyDictionary<string, object> _values;

        protected Context(IReadOnlyDictionary<string, object> values)
        {
            _values = values;
        }

        /// <summary>
        /// The value stored under the key, or the type's default when there is none.
        /// </summary>
        public T GetValue<T>(string key) =>
            _values.TryGetValue(key, out var value) && value is T typed ? typed : default;

        public IReadOnlyDictionary<string, object> ToDictionary() => _values;

        protected static void AddCoordinates(IDictionary<string, object> values, Coordinates coordinates)
        {
            if (coordinates != null)
            {
                values[LatitudeKey] = coordinates.Latitude;
                values[LongitudeKey] = coordinates.Longitude;
            }
        }

        protected static Dictionary<string, object> CreateValues(string routeId, string companyId) =>
            new Dictionary<string, object>
            {
                [SurveyStartUtcKey] = System.DateTimeOffset.UtcNow,
                [RouteIdKey] = routeId,
                [CompanyIdKey] = companyId
            };
    }
}
