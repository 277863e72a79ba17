/*
 * Summary data for one route, used both in a company's available-route list and as a workload's
 * summary.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto
{
    [ExcludeFromCodeCoverage]
    public class AvailableRouteDto
    {
        public string Identifier { get; set; }

        public string Name { get; set; }

        public DateTimeOffset PlannedStartTime { get; set; }

        public DateTimeOffset EstimatedEndTime { get; set; }

        public VehicleTypeDto VehicleType { get; set; }

        public RouteStatusDto Status { get; set; }

        /// <summary>
        /// Held as a whole number of meters.
        /// </summary>
        public int OriginalPlannedDistanceMeters { get; set; }

    }
}
