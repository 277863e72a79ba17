namespace Courier.ViewModels.RouteItemDetails.Interfaces
{
    /// <summary>
    /// The details part of the route item screen: a stop's or a pause's.
    /// </summary>
    public interface IRouteItemViewModel
    {
    }
}
