using System;
using System.Collections.Generic;

namespace Courier.Models
{
    /// <summary>
    /// The parameters of an item that has a place to drive to.
    /// </summary>
    public abstract class LocationRouteItemParameters : RouteItemParameters
    {
        protected LocationRouteItemParameters(
            string id,
            string routeId,
            string companyId,
            Coordinates coordinates,
            string address,
            string addressDescription,
            DateTimeOffset? etaUtc,
            TimeConstraint timeConstraint,
            VehicleType vehicleType,
            bool arrived,
            DateTimeOffset? arrivalTimeUtc,
            bool completed,
            DateTimeOffset? completionTimeUtc,
            bool isNext,
            StopPosition stopPosition,
            bool allOtherStopsCompleted,
            bool isForDriving,
            IReadOnlyList<Assignment> assignments,
            int sequenceNumber,
            IReadOnlyDictionary<string, global::Survey.Models.Basic.Survey> surveys)
            : base(id, routeId, companyId, completed, completionTimeUtc, isNext, stopPosition, allOtherStopsCompleted,
                isForDriving, assignments, sequenceNumber, surveys)
        {
            Coordinates = coordinates;
            Address = address;
            AddressDescription = addressDescription;
            EtaUtc = etaUtc;
            TimeConstraint = timeConstraint;
            VehicleType = vehicleType;
            Arrived = arrived;
            ArrivalTimeUtc = arrivalTimeUtc;
        }

        public Coordinates Coordinates { get; }

        /// <summary>
        /// The address with postcode and city on a second line.
        /// </summary>
        public string Address { get; }

        /// <summary>
        /// The address on one line.
        /// </summary>
        public string AddressDescription { get; }

        public DateTimeOffset? EtaUtc { get; }

        /// <summary>
        /// The item's time constraints merged into one window, or null.
        /// </summary>
        public TimeConstraint TimeConstraint { get; }

        public VehicleType VehicleType { get; }

        public bool Arrived { get; }

        public DateTimeOffset? ArrivalTimeUtc { get; }
    }
}
