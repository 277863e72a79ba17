/*
 * Answer holding a yes/no value in the base Value field, typed "BooleanAnswer".
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic.Answer
{
    [ExcludeFromCodeCoverage]
    public class BooleanAnswer : Answer
    {
        public BooleanAnswer(string id, bool value)
        {
            Id = id;
            Value = value;
        }
    }
}
