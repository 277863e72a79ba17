namespace Survey.Models.Basic.Question.Interfaces
{
    /// <summary>
    /// An input whose answer is of type TInput.
    /// </summary>
    public interface IInput<TInput> : IInput
    {
    }
}
