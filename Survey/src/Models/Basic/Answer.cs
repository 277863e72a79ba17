/*
 * Pairs an input id with its answer, typed as object so that any input's answer type fits.
 */
namespace Survey.Models.Basic
{
    public class Answer
    {
        public Answer(string id, object value)
        {
            Id = id;
            Value = value;
        }

        public string Id { get; }

        public object Value { get; }
    }
}
