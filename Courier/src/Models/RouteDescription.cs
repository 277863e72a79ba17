/*
 * Carries the summary of a route as immutable values set once in the constructor: its identity,
 * name, planned UTC start and end, vehicle type, status and total distance.
 */
using System;

namespace Courier.Models
{
    /// <summary>
    /// The summary of a route of a company, as listed among the available routes.
    /// </summary>
    public class RouteDescription
    {
        public RouteDescription(
            string id,
            string companyId,
            string name,
            DateTimeOffset startTimeUtc,
            DateTimeOffset endTimeUtc,
            VehicleType vehicleType,
            RouteStatus status,
            int totalDistanceMeters)
        {
            Id = id;
            CompanyId = companyId;
            Name = name;
            StartTimeUtc = startTimeUtc;
            EndTimeUtc = endTimeUtc;
            VehicleType = vehicleType;
            Status = status;
            TotalDistanceMeters = totalDistanceMeters;
        }

        /// <summary>
        /// Id and CompanyId together name a route, the same pair that navigation arguments and
        /// cached completions carry.
        /// </summary>
        public string Id { get; }

        public string CompanyId { get; }

        public string Name { get; }

        public DateTimeOffset StartTimeUtc { get; }

        public DateTimeOffset EndTimeUtc { get; }

        public VehicleType VehicleType { get; }

        public RouteStatus Status { get; }

        /// <summary>
        /// Whole meters as an int, for example 12.5 km is 12500.
        /// </summary>
        public int TotalDistanceMeters { get; }
    }
}
