namespace Survey.Models.Basic.Condition
{
    /// <summary>
    /// Anything a navigation decision can test: a condition on one input or a list of conditions.
    /// </summary>
    public interface ICondition
    {
    }
}
