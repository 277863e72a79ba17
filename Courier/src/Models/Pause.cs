/*
 * Models a break in a route; it adds only a duration to the data of the base item and can copy
 * itself.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Courier.Models
{
    /// <summary>
    /// A break of the given duration; it has no location.
    /// </summary>
    public class Pause : RouteItem
    {
        public Pause(
            string id,
            TimeSpan serviceTime,
            DateTimeOffset? completionTime,
            bool completed,
            IReadOnlyList<Assignment> assignments,
            int sequenceNumber)
            : base(id, completionTime, completed, assignments, sequenceNumber)
        {
            Duration = serviceTime;
        }

        [JsonProperty("serviceTime")]
        public TimeSpan Duration { get; }

        /// <summary>
        /// Passes CompletionSynced as the base's completed flag, so the copy keeps the server's
        /// completion state as well as the recorded time.
        /// </summary>
        public override RouteItem Copy() =>
            new Pause(Id, Duration, CompletionTimeUtc, CompletionSynced, Assignments, SequenceNumber);
    }
}
