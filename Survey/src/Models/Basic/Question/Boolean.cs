/*
 * Yes-or-no question with a bool answer and an optional default.
 */
namespace Survey.Models.Basic.Question
{
    public class Boolean : Input<bool>
    {
        public Boolean(string id, bool mandatory, bool? @default) : base(id, mandatory)
        {
            Default = @default;
        }

        public bool? Default { get; }
    }
}
