namespace Survey.Presentation.Interfaces
{
    /// <summary>
    /// What the presentation factory builds for one component; inputs use the generic variant,
    /// which carries the answer.
    /// </summary>
    public interface IComponentPresentation
    {
    }
}
