/*
 * Adds a type parameter to Input and passes the id and mandatory flag unchanged to the base
 * constructor.
 */
using Survey.Models.Basic.Question.Interfaces;

namespace Survey.Models.Basic.Question
{
    public class Input<TInput> : Input, IInput<TInput>, IInput
    {
        public Input(string id, bool mandatory) : base(id, mandatory)
        {
        }
    }
}
