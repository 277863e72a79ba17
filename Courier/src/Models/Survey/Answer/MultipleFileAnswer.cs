/*
 * Groups the file answers given to one survey input under that input's id; each file keeps its own
 * bytes and upload id.
 */
using System.Collections.Generic;

namespace Courier.Models.Survey.Answer
{
    public class MultipleFileAnswer : Answer
    {
        public MultipleFileAnswer(string id, IReadOnlyCollection<FileAnswer> fileAnswers) : base(id)
        {
            FileAnswers = fileAnswers;
        }

        public IReadOnlyCollection<FileAnswer> FileAnswers { get; }
    }
}
