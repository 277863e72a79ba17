using Courier.Services.Interfaces;

namespace Courier.Droid.Views.Interfaces
{
    /// <summary>
    /// A screen that carries out navigation to the page of a view model.
    /// </summary>
    public interface INavigationView : INavigationService
    {
    }
}
