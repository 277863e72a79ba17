/*
 * Answer whose Value is one FileAnswer object rather than a list, typed "SingleFileAnswer".
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic.Answer
{
    [ExcludeFromCodeCoverage]
    public class SingleFileAnswer : Answer
    {
        public SingleFileAnswer(string id, FileAnswer fileAnswer)
        {
            Id = id;
            Value = fileAnswer;
        }
    }
}
