/*
 * Records one completed stop as an immutable value, grouped by route and company through
 * IRouteGrouped and marked for upload through IUploadable. Every value is set once in the
 * constructor, so marking it as uploaded creates a new instance and leaves this one unchanged.
 */
using System;
using System.Collections.Generic;
using Courier.Models.Interfaces;

namespace Courier.Models
{
    /// <summary>
    /// Assignments of a stop that the driver completed, waiting to be uploaded.
    /// </summary>
    public class CompletedStop : IRouteGrouped, IUploadable
    {
        public CompletedStop(
            string routeId,
            string companyId,
            string stopId,
            IReadOnlyList<string> assignmentIds,
            DeviceLocation deviceLocation,
            DateTimeOffset completionTimeUtc,
            bool uploaded = false)
        {
            RouteId = routeId;
            CompanyId = companyId;
            StopId = stopId;
            AssignmentIds = assignmentIds;
            DeviceLocation = deviceLocation;
            CompletionTimeUtc = completionTimeUtc;
            Uploaded = uploaded;
        }

        public string RouteId { get; }

        public string CompanyId { get; }

        public string StopId { get; }

        public IReadOnlyList<string> AssignmentIds { get; }

        public DeviceLocation DeviceLocation { get; }

        public DateTimeOffset CompletionTimeUtc { get; }

        public bool Uploaded { get; }

        /// <summary>
        /// Copies every value unchanged except Uploaded, which becomes true. The caller has to keep
        /// the returned copy, because this instance stays not uploaded.
        /// </summary>
        public CompletedStop AsUploaded() =>
            new CompletedStop(RouteId, CompanyId, StopId, AssignmentIds, DeviceLocation, CompletionTimeUtc, true);
    }
}
