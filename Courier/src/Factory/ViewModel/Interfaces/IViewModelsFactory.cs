/*
 * Gives each page its view model from the values that page needs: a username for a password reset,
 * a route description for route preparation, and route and company ids for finishing a route.
 */
using Courier.Models;
using Courier.Models.Synchronisation.Interfaces;
using Courier.ViewModels;
using Courier.ViewModels.RouteItemDetails;

namespace Courier.Factory.ViewModel.Interfaces
{
    /// <summary>
    /// Creates the page view models the app navigates to.
    /// </summary>
    public interface IViewModelsFactory
    {
        LoginViewModel CreateLoginViewModel();

        PasswordResetViewModel CreatePasswordResetViewModel(string username);

        AvailableRoutesViewModel CreateAvailableRoutesViewModel();

        RoutePreparationViewModel CreateRoutePreparationViewModel(RouteDescription routeDescription);

        SynchronisationViewModel CreateSynchronisationViewModel(ISynchronisationParameters parameters);

        RouteFinishViewModel CreateRouteFinishViewModel(string routeId, string companyId);

        StopViewModel CreateStopViewModel(StopParameters stopParameters);

        /// <summary>
        /// Takes ids here, where IRouteItemDetailsViewModelFactory takes ready RouteItemParameters.
        /// </summary>
        RouteItemDetailsViewModel CreateRouteItemDetailsViewModel(string routeId, string companyId, string stopId);
    }
}
