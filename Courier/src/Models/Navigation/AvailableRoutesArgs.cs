using Courier.Models.Navigation.Interfaces;

namespace Courier.Models.Navigation
{
    /// <summary>
    /// Opens the list of available routes.
    /// </summary>
    public class AvailableRoutesArgs : INavigationArgs
    {
    }
}
