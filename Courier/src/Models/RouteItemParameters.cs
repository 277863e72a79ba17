/*
 * Base for the per-item display data of stops and pauses. It stores the values every item shares,
 * and subclasses add their own. All properties are read-only and set once by the constructor.
 * IsLast and IsSecondToLast are derived from StopPosition each time they are read.
 */
using System;
using System.Collections.Generic;

namespace Courier.Models
{
    /// <summary>
    /// What the screens show of one route item, worked out from the route it belongs to.
    /// </summary>
    public abstract class RouteItemParameters
    {
        /// <summary>
        /// Protected, so only derived parameter types such as those of stops and pauses can build
        /// it; it takes every value as given and checks none.
        /// </summary>
        protected RouteItemParameters(
            string id,
            string routeId,
            string companyId,
            bool completed,
            DateTimeOffset? completionTimeUtc,
            bool isNext,
            StopPosition stopPosition,
            bool allOtherStopsCompleted,
            bool isForDriving,
            IReadOnlyList<Assignment> assignments,
            int sequenceNumber,
            IReadOnlyDictionary<string, global::Survey.Models.Basic.Survey> surveys)
        {
            Id = id;
            RouteId = routeId;
            CompanyId = companyId;
            Completed = completed;
            CompletionTimeUtc = completionTimeUtc;
            IsNext = isNext;
            StopPosition = stopPosition;
            AllOtherStopsCompleted = allOtherStopsCompleted;
            IsForDriving = isForDriving;
            Assignments = assignments;
            SequenceNumber = sequenceNumber;
            Surveys = surveys;
        }

        public string Id { get; }

        public string RouteId { get; }

        public string CompanyId { get; }

        /// <summary>
        /// Completed and CompletionTimeUtc are separate inputs here, unlike RouteItem, where
        /// completion follows from the time or the synced flag; the caller decides both.
        /// </summary>
        public bool Completed { get; }

        public DateTimeOffset? CompletionTimeUtc { get; }

        /// <summary>
        /// Whether this is the first open item of the route.
        /// </summary>
        public bool IsNext { get; }

        public StopPosition StopPosition { get; }

        public bool IsLast => StopPosition == StopPosition.Last;

        public bool IsSecondToLast => StopPosition == StopPosition.PreLast;

        public bool AllOtherStopsCompleted { get; }

        public bool IsForDriving { get; }

        public IReadOnlyList<Assignment> Assignments { get; }

        public int SequenceNumber { get; }

        public IReadOnlyDictionary<string, global::Survey.Models.Basic.Survey> Surveys { get; }
    }
}
