using System.Collections.Generic;

namespace Courier.Models.Survey
{
    /// <summary>
    /// The context of the survey filled in at a route's start location.
    /// </summary>
    public class StartLocationContext : Context
    {
        public StartLocationContext(IReadOnlyDictionary<string, object> values) : base(values)
        {
        }

        public static StartLocationContext FromStartLocation(string routeId, string companyId, StartLocation startLocation)
        {
            var values = CreateValues(routeId, companyId);
            AddCoordinates(values, startLocation?.Location?.Coordinates);
            return new StartLocationContext(values);
        }
    }
}
