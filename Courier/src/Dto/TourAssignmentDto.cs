/*
 * One assignment in a tour, with the units, instructions, survey id, location and contact needed
 * to carry it out.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto
{
    [ExcludeFromCodeCoverage]
    public class TourAssignmentDto
    {
        public string Identifier { get; set; }

        public TourTaskTypeDto Type { get; set; }

        public bool Completed { get; set; }

        public List<UnitsDto> Units { get; set; }

        public InteractionsDto Interactions { get; set; }

        /// <summary>
        /// Refers to a survey by id; TourWorkloadDto carries the surveys themselves.
        /// </summary>
        public string SurveyId { get; set; }

        public string OnRouteInstructions { get; set; }

        public string OnSiteInstructions { get; set; }

        public AddressDto Location { get; set; }

        public ContactInfoDto ContactInfo { get; set; }
    }
}
