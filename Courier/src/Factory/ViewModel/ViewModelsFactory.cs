/*
 * Constructs the app's screen view models: login, password reset, available routes, route
 * preparation, synchronisation, route finish, stop and route item details. Every method returns a
 * new instance built only from its arguments, with no caching or lookups of its own. The stop and
 * route item details factories delegate to it through IViewModelsFactory, so changes to those
 * constructors surface here.
 */
using Courier.Factory.ViewModel.Interfaces;
using Courier.Models;
using Courier.Models.Synchronisation.Interfaces;
using Courier.ViewModels;
using Courier.ViewModels.RouteItemDetails;
using Survey.Factory.Interfaces;
using Survey.Services.Interfaces;

namespace Courier.Factory.ViewModel
{
    public class ViewModelsFactory : IViewModelsFactory
    {
        public LoginViewModel CreateLoginViewModel()
            => new LoginViewModel();

        public PasswordResetViewModel CreatePasswordResetViewModel(string username)
            => new PasswordResetViewModel(username);

        public AvailableRoutesViewModel CreateAvailableRoutesViewModel()
            => new AvailableRoutesViewModel();

        public RoutePreparationViewModel CreateRoutePreparationViewModel(RouteDescription routeDescription)
            => new RoutePreparationViewModel(routeDescription);

        public SynchronisationViewModel CreateSynchronisationViewModel(ISynchronisationParameters parameters)
            => new SynchronisationViewModel(parameters);

        public RouteFinishViewModel CreateRouteFinishViewModel(string routeId, string companyId)
            => new RouteFinishViewModel(routeId, companyId);

        public StopViewModel CreateStopViewModel(StopParameters stopParameters)
            => new StopViewModel(stopParameters);

        /// <summary>
        /// The stopId argument receives any route item's id, as passed by the route item details
        /// factory.
        /// </summary>
        public RouteItemDetailsViewModel CreateRouteItemDetailsViewModel(string routeId, string companyId, string stopId)
            => new RouteItemDetailsViewModel(routeId, companyId, stopId);
    }
}
