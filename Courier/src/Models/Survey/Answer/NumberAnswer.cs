/*
 * Holds a numeric answer, stored as a double, to one survey input.
 */
namespace Courier.Models.Survey.Answer
{
    public class NumberAnswer : Answer
    {
        public NumberAnswer(string id, double value) : base(id)
        {
            Value = value;
        }

        public double Value { get; }
    }
}
