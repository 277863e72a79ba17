/*
 * Base component for questions, holding the id that answers and conditions refer to and whether an
 * answer is mandatory.
 */
using Survey.Models.Basic.Question.Interfaces;

namespace Survey.Models.Basic.Question
{
    public class Input : Component, IInput
    {
        public Input(string id, bool mandatory)
        {
            Id = id;
            Mandatory = mandatory;
        }

        public string Id { get; }

        public bool Mandatory { get; }
    }
}
