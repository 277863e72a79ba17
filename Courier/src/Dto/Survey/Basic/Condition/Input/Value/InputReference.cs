/*
 * Operand that points to another input by its id.
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic.Condition.Input.Value
{
    [ExcludeFromCodeCoverage]
    public class InputReference : Value
    {
        public string InputId { get; set; }
    }
}
