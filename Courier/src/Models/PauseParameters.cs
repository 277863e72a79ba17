/*
 * Holds the display values of a pause: its duration and start time, plus what the screens show
 * about the stops after it, namely the next stop's ETA and time window and how many later stops
 * are on time, early or late. It computes nothing and only stores the values passed in.
 */
using System;
using System.Collections.Generic;

namespace Courier.Models
{
    /// <summary>
    /// The parameters of a pause, with the ETA, window and punctuality of the stops after it.
    /// </summary>
    public class PauseParameters : RouteItemParameters
    {
        /// <summary>
        /// Hands the values shared by every route item to RouteItemParameters and keeps only the
        /// pause-specific ones here.
        /// </summary>
        public PauseParameters(
            string id,
            string routeId,
            string companyId,
            TimeSpan duration,
            DateTimeOffset? startTimeUtc,
            DateTimeOffset? nextStopEtaUtc,
            TimeConstraint nextStopConstraint,
            int? nextStopsOnTime,
            int? nextStopsEarly,
            int? nextStopsLate,
            bool completed,
            DateTimeOffset? completionTimeUtc,
            bool isNext,
            StopPosition stopPosition,
            bool isForDriving,
            IReadOnlyList<Assignment> assignments,
            int sequenceNumber,
            bool allOtherStopsCompleted,
            IReadOnlyDictionary<string, global::Survey.Models.Basic.Survey> surveys)
            : base(id, routeId, companyId, completed, completionTimeUtc, isNext, stopPosition, allOtherStopsCompleted,
                isForDriving, assignments, sequenceNumber, surveys)
        {
            Duration = duration;
            StartTimeUtc = startTimeUtc;
            NextStopEtaUtc = nextStopEtaUtc;
            NextStopConstraint = nextStopConstraint;
            // The next-stop counts, like the times, are nullable and stored as given, so a null
            // stays null instead of reading as zero.
            NextStopsOnTime = nextStopsOnTime;
            NextStopsEarly = nextStopsEarly;
            NextStopsLate = nextStopsLate;
        }

        public TimeSpan Duration { get; }

        public DateTimeOffset? StartTimeUtc { get; }

        public DateTimeOffset? NextStopEtaUtc { get; }

        public TimeConstraint NextStopConstraint { get; }

        public int? NextStopsOnTime { get; }

        public int? NextStopsEarly { get; }

        public int? NextStopsLate { get; }
    }
}
