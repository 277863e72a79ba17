/*
 * Value condition on a text input, compared with a TextOperator.
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic.Condition.Input.Text
{
    [ExcludeFromCodeCoverage]
    public class TextCondition : ValueCondition
    {
        public TextOperator TextOperator { get; set; }
    }
}
