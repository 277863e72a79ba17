/*
 * Holds a yes-or-no answer to one survey input, keyed by the input's id.
 */
namespace Courier.Models.Survey.Answer
{
    public class BooleanAnswer : Answer
    {
        public BooleanAnswer(string id, bool value) : base(id)
        {
            Value = value;
        }

        public bool Value { get; }
    }
}
