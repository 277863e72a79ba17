/*
 * Holds a text answer to one survey input, keyed by the input's id.
 */
namespace Courier.Models.Survey.Answer
{
    public class TextAnswer : Answer
    {
        public TextAnswer(string id, string value) : base(id)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
