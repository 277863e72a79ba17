/*
 * Carries a freemium flag and a person's first and last names.
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto
{
    [ExcludeFromCodeCoverage]
    public class CustomClaimsDto
    {
        public bool Freemium { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }
    }
}
