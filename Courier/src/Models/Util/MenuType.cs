namespace Courier.Models.Util
{
    /// <summary>
    /// What the side menu shows: the profile, or the route being driven seen from the available
    /// routes or from the route itself.
    /// </summary>
    public enum MenuType
    {
        Profile,
        RouteInfoAvailableRoutes,
        RouteInfoDriving
    }
}
