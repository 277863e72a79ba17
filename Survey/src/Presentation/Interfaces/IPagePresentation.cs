namespace Survey.Presentation.Interfaces
{
    /// <summary>
    /// What the presentation factory builds for one survey page.
    /// </summary>
    public interface IPagePresentation
    {
    }
}
