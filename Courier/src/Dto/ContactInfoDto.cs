/*
 * Contact details for a person at a location or assignment, including their preferred language.
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto
{
    [ExcludeFromCodeCoverage]
    public class ContactInfoDto
    {
        public string Name { get; set; }

        public string Email { get; set; }

        public string MobilePhone { get; set; }

        public string Language { get; set; }
    }
}
