/*
 * Holds the display values of a stop: everything a located route item carries, plus the driver
 * instructions and the receiver name that only stops have.
 */
using System;
using System.Collections.Generic;

namespace Courier.Models
{
    public class StopParameters : LocationRouteItemParameters
    {
        /// <summary>
        /// Takes its arguments in a different order from the base constructor and reorders them in
        /// the base call. A caller passing arguments by position must follow this list, not the
        /// base's.
        /// </summary>
        public StopParameters(
            string id,
            string routeId,
            string companyId,
            Coordinates coordinates,
            string onRouteInstructions,
            string receiverName,
            bool completed,
            DateTimeOffset? completionTimeUtc,
            string address,
            string addressDescription,
            DateTimeOffset? etaUtc,
            TimeConstraint timeConstraint,
            bool isNext,
            StopPosition stopPosition,
            bool allOtherStopsCompleted,
            bool isForDriving,
            VehicleType vehicleType,
            bool arrived,
            DateTimeOffset? arrivalTimeUtc,
            IReadOnlyList<Assignment> assignments,
            int sequenceNumber,
            IReadOnlyDictionary<string, global::Survey.Models.Basic.Survey> surveys)
            : base(id, routeId, companyId, coordinates, address, addressDescription, etaUtc, timeConstraint, vehicleType,
                arrived, arrivalTimeUtc, completed, completionTimeUtc, isNext, stopPosition, allOtherStopsCompleted,
                isForDriving, assignments, sequenceNumber, surveys)
        {
            // Only these two values are stored here; all the others go to the base.
            OnRouteInstructions = onRouteInstructions;
            ReceiverName = receiverName;
        }

        public string OnRouteInstructions { get; }

        public string ReceiverName { get; }
    }
}
