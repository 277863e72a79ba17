using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Courier.Models
{
    /// <summary>
    /// A route with its start, its items in driving order and the surveys its items refer to.
    /// </summary>
    public class Route
    {
        [JsonConstructor]
        public Route(
            RouteDescription routeDescription,
            StartLocation startLocation,
            IReadOnlyList<RouteItem> items,
            DateTimeOffset usedAsBaseForCalculation,
            IReadOnlyDictionary<string, global::Survey.Models.Basic.Survey> surveys)
        {
            RouteDescription = routeDescription;
            SurveyStartLocation = startLocation;
            Items = items;
            TimeUsedAsBaseForCalculationUtc = usedAsBaseForCalculation;
            Surveys = surveys;
        }

        /// <summary>
        /// Copies the route with copies of its items, so their completion and arrival can be
        /// changed without changing the given route.
        /// </summary>
        public Route(Route route)
            : this(
                route.RouteDescription,
                route.SurveyStartLocation,
                route.Items.Select(item => item.Copy()).ToList(),
                route.TimeUsedAsBaseForCalculationUtc,
                route.Surveys)
        {
        }

        public RouteDescription RouteDescription { get; }

        [JsonProperty("startLocation")]
        public StartLocation SurveyStartLocation { get; }

        public IReadOnlyList<RouteItem> Items { get; }

        [JsonProperty("usedAsBaseForCalculation")]
        public DateTimeOffset TimeUsedAsBaseForCalculationUtc { get; }

        public IReadOnlyDictionary<string, global::Survey.Models.Basic.Survey> Surveys { get; }

        /// <summary>
        /// Whether a completed item follows an open one, i.e. the driver did not keep to the order.
        /// </summary>
        [JsonIgnore]
        public bool HasOutOfOrderCompletions =>
            Items.SkipWhile(item => item.Completed).Any(item => item.Completed);
    }
}
