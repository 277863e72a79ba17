/*
 * Base for condition operands, carrying only a type string.
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic.Condition.Input.Value
{
    [ExcludeFromCodeCoverage]
    public class Value
    {
        public string Type { get; set; }
    }
}
