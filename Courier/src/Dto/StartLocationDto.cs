/*
 * Starting point of a tour with the assignments to handle there.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto
{
    [ExcludeFromCodeCoverage]
    public class StartLocationDto
    {
        public AddressDto Location { get; set; }

        public List<TourAssignmentDto> Assignments { get; set; }

    }
}
