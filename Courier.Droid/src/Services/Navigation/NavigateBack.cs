using Courier.Models.Navigation.Interfaces;

namespace Courier.Droid.Services.Navigation
{
    /// <summary>
    /// A back navigation that names the kind of screen it returns to.
    /// </summary>
    public class NavigateBack<TArgs> : Courier.Models.Navigation.NavigateBack
        where TArgs : INavigationArgs
    {
    }
}
