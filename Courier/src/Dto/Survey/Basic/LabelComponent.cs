/*
 * Survey component carrying a single text value.
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic
{
    [ExcludeFromCodeCoverage]
    public class LabelComponent : Component
    {
        public string Value { get; set; }
    }
}
