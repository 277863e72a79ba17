/*
 * Turns the parameters of a stop or a pause into the named values a survey is opened with.
 * FromParameters writes the entries both kinds share into one dictionary. It then passes that same
 * dictionary, by the parameters' runtime type, to StopContext.Create or PauseContext.Create, which
 * add their own entries and wrap it. AddOptional is the helper both use to store a nullable value
 * as a presence flag plus the value.
 */
using System.Collections.Generic;
using System.Linq;

namespace Courier.Models.Survey
{
    /// <summary>
    /// The context of a survey opened for a stop or a pause: the item's state and a summary of its
    /// assignments.
    /// </summary>
    public abstract class RouteItemContext : Context
    {
        protected RouteItemContext(IReadOnlyDictionary<string, object> values) : base(values)
        {
        }

        public static RouteItemContext FromParameters(RouteItemParameters parameters)
        {
            var values = CreateValues(parameters.RouteId, parameters.CompanyId);
            values["context_stop_id"] = parameters.Id;
            // The flag is always written so conditions can test it; the completion time key exists
            // only when the flag is true.
            values["context_has_completion"] = parameters.CompletionTimeUtc != null;
            if (parameters.CompletionTimeUtc is { } completionTimeUtc)
            {
                values["context_completion_time_utc"] = completionTimeUtc;
            }

            values["context_is_next"] = parameters.IsNext;
            values["context_is_last"] = parameters.IsLast;
            values["context_completed_from_driving"] = parameters.IsForDriving;
            values["context_assignments_count"] = parameters.Assignments.Count;
            // Adds up every unit amount across all assignments, counting an assignment whose Units
            // is null as 0, then truncates to int: amounts 1.5 and 2.7 give 4.2, stored as 4.
            values["context_assignments_total_units"] = (int)parameters.Assignments
                .Sum(assignment => assignment.Units?.Sum(unit => unit.Amount) ?? 0);
            values["context_assignments_has_alcohol"] = parameters.Assignments.Any(assignment => assignment.HasAlcohol);
            values["context_sequence_number"] = parameters.SequenceNumber;

            // Any parameters type other than these two throws ArgumentOutOfRangeException, after
            // the shared entries have already been built.
            return parameters switch
            {
                LocationRouteItemParameters locationParameters => StopContext.Create(values, locationParameters),
                PauseParameters pauseParameters => PauseContext.Create(values, pauseParameters),
                _ => throw new System.ArgumentOutOfRangeException(nameof(parameters))
            };
        }

        /// <summary>
        /// The has-key is written on every call, so a condition can tell an absent value from a
        /// present one. When value is null the value key is not written at all, not set to null.
        /// </summary>
        protected static void AddOptional<T>(IDictionary<string, object> values, string hasKey, string key, T? value)
            where T : struct
        {
            values[hasKey] = value.HasValue;
            if (value.HasValue)
            {
                values[key] = value.Value;
            }
        }
    }
}
