/*
 * Base for survey page components, carrying only a type string.
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic
{
    [ExcludeFromCodeCoverage]
    public class Component
    {
        public string Type { get; set; }
    }
}
