/*
 * Applies a TextOperator to a text input and an IValue. The factories fill the IValue with a
 * Constant<string> or an InputReference.
 */
using Survey.Models.Basic.Condition.Input.Interfaces;

namespace Survey.Models.Basic.Condition.Input.Text
{
    public class TextCondition : IValueCondition
    {
        public TextCondition(string inputId, TextOperator textOperator, IValue value)
        {
            InputId = inputId;
            TextOperator = textOperator;
            Value = value;
        }

        public string InputId { get; }

        public TextOperator TextOperator { get; }

        public IValue Value { get; }
    }
}
