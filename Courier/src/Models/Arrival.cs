/*
 * Records an arrival as an immutable value that can be grouped by route and uploaded. None of its
 * properties can be set after construction, and the Uploaded flag is false unless the constructor
 * is told otherwise. To mark an arrival as uploaded, replace the record with the copy that
 * AsUploaded returns.
 */
using System;
using System.Collections.Generic;
using Courier.Models.Interfaces;

namespace Courier.Models
{
    /// <summary>
    /// The driver's arrival at a stop for some of its assignments.
    /// </summary>
    public class Arrival : IRouteGrouped, IUploadable
    {
        public Arrival(
            string routeId,
            string companyId,
            string stopId,
            IReadOnlyList<string> assignmentIds,
            DeviceLocation deviceLocation,
            DateTimeOffset arrivalTimeUtc,
            bool uploaded = false)
        {
            RouteId = routeId;
            CompanyId = companyId;
            StopId = stopId;
            AssignmentIds = assignmentIds;
            DeviceLocation = deviceLocation;
            ArrivalTimeUtc = arrivalTimeUtc;
            Uploaded = uploaded;
        }

        public string RouteId { get; }

        public string CompanyId { get; }

        public string StopId { get; }

        public IReadOnlyList<string> AssignmentIds { get; }

        /// <summary>
        /// Null when the device knew no location.
        /// </summary>
        public DeviceLocation DeviceLocation { get; }

        public DateTimeOffset ArrivalTimeUtc { get; }

        public bool Uploaded { get; }

        /// <summary>
        /// Copies every value, passing on the same AssignmentIds list and DeviceLocation, and
        /// changes only Uploaded, which becomes true.
        /// </summary>
        public Arrival AsUploaded() =>
            new Arrival(RouteId, CompanyId, StopId, AssignmentIds, DeviceLocation, ArrivalTimeUtc, true);
    }
}
