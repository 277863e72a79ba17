/*
 * Answer holding a double in the base Value field, typed "NumberAnswer".
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic.Answer
{
    [ExcludeFromCodeCoverage]
    public class NumberAnswer : Answer
    {
        public NumberAnswer(string id, double value)
        {
            Id = id;
            Value = value;
        }
    }
}
