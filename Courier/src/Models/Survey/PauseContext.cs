/*
 * Finishes the context of a survey opened at a pause by adding pause entries to the dictionary
 * that RouteItemContext.FromParameters has already filled with the shared item entries. The
 * duration is written directly. Each nullable value is written as a pair: a boolean "has" key, and
 * the value key only when a value is present.
 */
using System.Collections.Generic;

namespace Courier.Models.Survey
{
    /// <summary>
    /// The context of a survey opened at a pause: its times and the stops after it.
    /// </summary>
    public class PauseContext : RouteItemContext
    {
        public PauseContext(IReadOnlyDictionary<string, object> values) : base(values)
        {
        }

        /// <summary>
        /// Writes into the caller's dictionary and wraps that same instance, so it must run after
        /// the shared entries are in place.
        /// </summary>
        internal static PauseContext Create(Dictionary<string, object> values, PauseParameters parameters)
        {
            values["context_duration"] = parameters.Duration;
            AddOptional(values, "context_has_start_time", "context_start_time_utc", parameters.StartTimeUtc);
            AddOptional(values, "context_has_next_stop_eta", "context_next_stop_eta_utc", parameters.NextStopEtaUtc);
            // A null NextStopConstraint turns both bounds into null, so both has-keys become false
            // and no constraint time is stored.
            AddOptional(values, "context_has_next_stop_constraint_after", "context_next_stop_constraint_after_utc", parameters.NextStopConstraint?.DeliverAfterUtc);
            AddOptional(values, "context_has_next_stop_constraint_before", "context_next_stop_constraint_before_utc", parameters.NextStopConstraint?.DeliverBeforeUtc);
            AddOptional(values, "context_has_next_stops_on_time", "context_next_stops_on_time", parameters.NextStopsOnTime);
            AddOptional(values, "context_has_next_stops_early", "context_next_stops_early", parameters.NextStopsEarly);
            AddOptional(values, "context_has_next_stops_late", "context_next_stops_late", parameters.NextStopsLate);
            return new PauseContext(values);
        }
    }
}
