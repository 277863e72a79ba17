using Survey.Models.Basic.Condition.Input.Text;

namespace Survey.Services.Checker.Interfaces
{
    /// <summary>
    /// Text answers are a reference type, so the generic value-condition check serves as is.
    /// </summary>
    public interface ITextConditionChecker : IValueConditionChecker<TextCondition, string>
    {
    }
}
