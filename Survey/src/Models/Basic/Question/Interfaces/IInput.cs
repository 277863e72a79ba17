/*
 * Minimal input contract: a string id and a flag saying whether an answer is mandatory.
 */
namespace Survey.Models.Basic.Question.Interfaces
{
    public interface IInput
    {
        string Id { get; }

        bool Mandatory { get; }
    }
}
