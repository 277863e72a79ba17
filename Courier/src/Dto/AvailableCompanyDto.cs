/*
 * Pairs a company with the list of routes available under it.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto
{
    [ExcludeFromCodeCoverage]
    public class AvailableCompanyDto
    {
        public CompanyDto CompanyContext { get; set; }

        public List<AvailableRouteDto> Tours { get; set; }
    }
}
