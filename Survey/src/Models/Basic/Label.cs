/*
 * Component holding only a string value, with no id and no answer.
 */
namespace Survey.Models.Basic
{
    public class Label : Component
    {
        public Label(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
