namespace Courier.ViewModels.Initializers.Interfaces
{
    /// <summary>
    /// Sets a page up like every page, with an exception service for the password reset.
    /// </summary>
    public interface IPasswordResetPageViewModelInitializer : IPageViewModelInitializer
    {
    }
}
