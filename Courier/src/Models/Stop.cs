/*
 * Models a stop of a route. The stop is immutable except for its arrival time and the base's
 * completion time, both of which can be set. Arrived is derived from the arrival time. Copy
 * rebuilds the stop from every current value, so a copied route can record arrivals and
 * completions on its own.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Courier.Models
{
    /// <summary>
    /// A place to drive to. It is arrived at once it has an arrival time.
    /// </summary>
    public class Stop : RouteItem
    {
        public Stop(
            string id,
            Location.Location location,
            TimeSpan? drivingTime,
            TimeSpan serviceTime,
            IReadOnlyList<TimeConstraint> timeConstraints,
            DateTimeOffset? actualArrivalTime,
            bool notifyBeforeStopExecution,
            DateTimeOffset? completionTime,
            bool isCompleted,
            IReadOnlyList<Assignment> assignments,
            int sequenceNumber,
            string onRouteInstructions,
            string companyName)
            : base(id, completionTime, isCompleted, assignments, sequenceNumber)
        {
            Location = location;
            DrivingTime = drivingTime;
            ServiceTime = serviceTime;
            TimeConstraints = timeConstraints;
            ArrivalTimeUtc = actualArrivalTime;
            NotifyBeforeStopExecution = notifyBeforeStopExecution;
            OnRouteInstructions = onRouteInstructions;
            ReceiverName = companyName;
        }

        public Location.Location Location { get; }

        public TimeSpan? DrivingTime { get; }

        public TimeSpan ServiceTime { get; }

        public IReadOnlyList<TimeConstraint> TimeConstraints { get; }

        /// <summary>
        /// Serialized as actualArrivalTime. The public setter lets an arrival be recorded after the
        /// stop is built.
        /// </summary>
        [JsonProperty("actualArrivalTime")]
        public DateTimeOffset? ArrivalTimeUtc { get; set; }

        [JsonIgnore]
        public bool Arrived => ArrivalTimeUtc != null;

        public bool NotifyBeforeStopExecution { get; }

        public string OnRouteInstructions { get; }

        /// <summary>
        /// The property reads as ReceiverName but is serialized as companyName.
        /// </summary>
        [JsonProperty("companyName")]
        public string ReceiverName { get; }

        /// <summary>
        /// Passes CompletionSynced as the completed flag, so the copy is completed exactly when
        /// this stop is.
        /// </summary>
        public override RouteItem Copy() =>
            new Stop(Id, Location, DrivingTime, ServiceTime, TimeConstraints, ArrivalTimeUtc, NotifyBeforeStopExecution,
                CompletionTimeUtc, CompletionSynced, Assignments, SequenceNumber, OnRouteInstructions, ReceiverName);
    }
}
