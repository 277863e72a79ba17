namespace Survey.Models.Basic.Condition.Input.Interfaces
{
    /// <summary>
    /// The side an answer is compared with: a Constant or an InputReference.
    /// </summary>
    public interface IValue
    {
    }
}
