/*
 * One stop of a tour with its driving and service times, address, time windows, contact,
 * assignments and an optional completion time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto
{
    [ExcludeFromCodeCoverage]
    public class TourLocationDto
    {
        public string Identifier { get; set; }

        public TimeSpan DrivingTime { get; set; }

        public TimeSpan ServiceTime { get; set; }

        public AddressDto Location { get; set; }

        public List<TimeConstraintDto> TimeConstraints { get; set; }

        public ContactInfoDto ContactInfo { get; set; }

        /// <summary>
        /// Nullable, so a stop can have no completion time.
        /// </summary>
        public DateTimeOffset? CompletionTime { get; set; }

        public List<TourAssignmentDto> Assignments { get; set; }

        public string OnRouteInstructions { get; set; }
    }
}
