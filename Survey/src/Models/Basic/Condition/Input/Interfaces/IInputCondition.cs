/*
 * A condition tied to a single input, which it names by the input's id.
 */
namespace Survey.Models.Basic.Condition.Input.Interfaces
{
    public interface IInputCondition: ICondition
    {
        string InputId { get; }
    }
}
