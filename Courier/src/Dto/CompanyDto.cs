/*
 * Identifies a company by code and name together with its country code.
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto
{
    [ExcludeFromCodeCoverage]
    public class CompanyDto
    {
        public string CompanyCode { get; set; }

        public string CompanyName { get; set; }

        public string CountryCode { get; set; }

    }
}
