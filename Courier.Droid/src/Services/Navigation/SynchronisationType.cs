namespace Courier.Droid.Services.Navigation
{
    /// <summary>
    /// The kind of synchronisation parameters, stored in a Bundle by its number.
    /// </summary>
    public enum SynchronisationType
    {
        AvailableRoutes = 0,
        RouteItemDetails = 1,
        RouteFinish = 2
    }
}
