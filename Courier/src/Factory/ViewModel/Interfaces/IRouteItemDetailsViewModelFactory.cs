/*
 * Builds one route item's details view model from its parameters, such as those
 * IRouteItemParametersFactory returns.
 */
using Courier.Models;
using Courier.ViewModels.RouteItemDetails;

namespace Courier.Factory.ViewModel.Interfaces
{
    public interface IRouteItemDetailsViewModelFactory
    {
        RouteItemDetailsViewModel CreateRouteItemDetailsViewModel(RouteItemParameters routeItemParameters);
    }
}
