/*
 * One choice with a display Value and an Id, which MultipleChoiceCondition matches by option id.
 */
namespace Survey.Models.Basic.Question
{
    public class MultipleChoiceOption
    {
        public MultipleChoiceOption(string id, string value)
        {
            Id = id;
            Value = value;
        }

        public string Id { get; }

        public string Value { get; }
    }
}
