/*
 * Builds a details view model for a route item by taking the route, company and item ids from its
 * parameters. It delegates to the view models factory, which is either injected or resolved from
 * Splat's locator. Only these three ids are passed on.
 */
using Courier.Factory.ViewModel.Interfaces;
using Courier.Models;
using Courier.ViewModels.RouteItemDetails;
using Splat;

namespace Courier.Factory.ViewModel
{
    public class RouteItemDetailsViewModelFactory : IRouteItemDetailsViewModelFactory
    {
        private readonly IViewModelsFactory _viewModelsFactory;

        public RouteItemDetailsViewModelFactory(IViewModelsFactory viewModelsFactory = null)
        {
            _viewModelsFactory = viewModelsFactory ?? Locator.Current.GetService<IViewModelsFactory>();
        }

        /// <summary>
        /// The item id goes into the stopId parameter, whether the item is a stop or a pause.
        /// </summary>
        public RouteItemDetailsViewModel CreateRouteItemDetailsViewModel(RouteItemParameters routeItemParameters)
            => _viewModelsFactory.CreateRouteItemDetailsViewModel(routeItemParameters.RouteId, routeItemParameters.CompanyId, routeItemParameters.Id);
    }
}
