/*
 * One selectable option that pairs an id with a value string.
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic.Question
{
    [ExcludeFromCodeCoverage]
    public class MultipleChoiceOption
    {
        public string Id { get; set; }

        public string Value { get; set; }
    }
}
