using Courier.Models.Navigation.Interfaces;

namespace Courier.Models.Navigation
{
    /// <summary>
    /// Goes back to the previous screen.
    /// </summary>
    public class NavigateBack : INavigationArgs
    {
    }
}
