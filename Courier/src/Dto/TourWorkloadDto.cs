/*
 * Full workload for one route: its summary, start and end locations, the stops, and the surveys
 * its assignments refer to.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto
{
    [ExcludeFromCodeCoverage]
    public class TourWorkloadDto
    {
        public AvailableRouteDto Summary { get; set; }

        public DateTimeOffset TimeUsedAsBaseForCalculation { get; set; }

        public StartLocationDto StartLocation { get; set; }

        public TourLocationDto EndLocation { get; set; }

        public List<TourLocationDto> Tour { get; set; }

        public List<Survey.Basic.Survey> Surveys { get; set; }

    }
}
