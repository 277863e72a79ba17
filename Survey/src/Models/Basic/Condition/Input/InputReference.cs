/*
 * IValue that names another input by id, which the reference factory uses as the compared side of
 * a condition.
 */
using Survey.Models.Basic.Condition.Input.Interfaces;

namespace Survey.Models.Basic.Condition.Input
{
    public class InputReference : IValue
    {
        public InputReference(string inputId)
        {
            InputId = inputId;
        }

        public string InputId { get; }
    }
}
