using EvriNor.Mobile.Core.Views.Interfaces;

namespace Courier.Droid.Views.Interfaces
{
    /// <summary>
    /// The view of a whole screen that also navigates.
    /// </summary>
    public interface INavigationPageView<TViewModel> : IPageView<TViewModel>, INavigationView
        where TViewModel : class
    {
    }
}
