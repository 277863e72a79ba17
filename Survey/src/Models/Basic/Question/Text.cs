/*
 * Free-text question with a string answer, a default, optional integer Min and Max values, and a
 * placeholder.
 */
namespace Survey.Models.Basic.Question
{
    public class Text : Input<string>
    {
        public Text(string id, bool mandatory, string @default, int? min, int? max, string placeholder) : base(id,
            mandatory)
        {
            Default = @default;
            Min = min;
            Max = max;
            Placeholder = placeholder;
        }

        public string Default { get; }

        public int? Min { get; }

        public int? Max { get; }

        public string Placeholder { get; }
    }
}
