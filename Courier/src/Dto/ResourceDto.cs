/*
 * Wraps a single resource identifier string.
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto
{
    [ExcludeFromCodeCoverage]
    public class ResourceDto
    {
        public string ResourceId { get; set; }
    }
}
