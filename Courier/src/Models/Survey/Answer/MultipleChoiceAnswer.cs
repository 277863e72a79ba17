using System.Collections.Generic;

namespace Courier.Models.Survey.Answer
{
    /// <summary>
    /// The ids of the chosen options.
    /// </summary>
    public class MultipleChoiceAnswer : Answer
    {
        public MultipleChoiceAnswer(string id, IReadOnlyCollection<string> values) : base(id)
        {
            Values = values;
        }

        public IReadOnlyCollection<string> Values { get; }
    }
}
