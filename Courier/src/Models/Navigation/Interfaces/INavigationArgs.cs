namespace Courier.Models.Navigation.Interfaces
{
    /// <summary>
    /// Tells the views which screen to show next and with what.
    /// </summary>
    public interface INavigationArgs
    {
    }
}
