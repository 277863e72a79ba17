namespace Courier.Models
{
    /// <summary>
    /// Driving is a route in progress; NotStarted is a route no stop of which has been worked on.
    /// </summary>
    public enum RouteStatus
    {
        Available,
        Driving,
        Completed,
        NotStarted
    }
}
