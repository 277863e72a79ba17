namespace Courier.ViewModels.Initializers.Interfaces
{
    /// <summary>
    /// Sets a page up like every page, with an exception service for signing in.
    /// </summary>
    public interface ILoginViewModelInitializer : IPageViewModelInitializer
    {
    }
}
