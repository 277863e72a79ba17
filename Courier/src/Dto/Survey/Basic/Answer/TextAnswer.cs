/*
 * Answer holding a string in the base Value field, typed "TextAnswer".
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic.Answer
{
    [ExcludeFromCodeCoverage]
    public class TextAnswer : Answer
    {
        public TextAnswer(string id, string value)
        {
            Id = id;
            Value = value;
        }
    }
}
