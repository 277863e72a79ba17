namespace Courier.Models
{
    /// <summary>
    /// The driver's answer when another route is already in progress: open that route or stay.
    /// </summary>
    public enum RouteInProgressAction
    {
        Cancel,
        Open
    }
}
