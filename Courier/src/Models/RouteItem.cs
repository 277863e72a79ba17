using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Courier.Models
{
    /// <summary>
    /// A stop or a pause of a route. An item is completed once it has a completion time: either
    /// the server reported it (CompletionSynced) or the app recorded one that is not uploaded yet.
    /// </summary>
    public abstract class RouteItem
    {
        protected RouteItem(string id, DateTimeOffset? completionTime, bool completed, IReadOnlyList<Assignment> assignments, int sequenceNumber)
        {
            Id = id;
            CompletionTimeUtc = completionTime;
            CompletionSynced = completed;
            Assignments = assignments;
            SequenceNumber = sequenceNumber;
        }

        public string Id { get; }

        public DateTimeOffset? CompletionTimeUtc { get; set; }

        /// <summary>
        /// Whether the server already knows the item is completed.
        /// </summary>
        [JsonProperty]
        public bool CompletionSynced { get; private set; }

        [JsonIgnore]
        public bool Completed => CompletionSynced || CompletionTimeUtc != null;

        public IReadOnlyList<Assignment> Assignments { get; }

        public int SequenceNumber { get; }

        /// <summary>
        /// A copy whose completion and arrival can be changed without touching this item.
        /// </summary>
        public abstract RouteItem Copy();
    }
}
