using EvriNor.Mobile.Core.ViewModels.Interfaces;

namespace Courier.ViewModels.Interfaces
{
    /// <summary>
    /// A page from which the user can log out; its logout service is set by its initializer.
    /// </summary>
    public interface ILogoutPageViewModel : IPageViewModel, ILogoutViewModel
    {
    }
}
