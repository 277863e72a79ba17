/*
 * A generic base view model that sets the service centre and then routes the user by the returned
 * state. With no claimed route it opens the available-routes list. Otherwise it asks whether to
 * continue the claimed route: yes opens that route through the route opener, and no logs the user
 * out. Any exception along these paths is logged and shown as an alert.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using QualaDor.Plugins.Logger;
using MvvmCross;
using MvvmCross.Navigation;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Interfaces.EvrinorService;
using Evrinor.Core.Models;
using Evrinor.Core.ViewModels.InitParams;

namespace Evrinor.Core.ViewModels
{
    public class UserStateBaseViewModel<TEvrinorService> : BaseAsyncViewModel<TEvrinorService>
        where TEvrinorService : class, IEvrinorService
    {
        /// <summary>
        /// These are keys looked up through BaseTextSource, not the displayed text.
        /// </summary>
        internal const string locRouteClaimedTitle = "RouteClaimedTitle";
        internal const string locRouteClaimedMessage = "RouteClaimedMessage";
        internal const string locRouteDetails = "GetRouteDetails";

        private IRouteViewModelOpener _routeViewModelOpener;
        /// <summary>
        /// Resolved from the container on first use and cached for later calls.
        /// </summary>
        public IRouteViewModelOpener RouteViewModelOpener => _routeViewModelOpener ?? (_routeViewModelOpener = Mvx.Resolve<IRouteViewModelOpener>());
        
        public async Task SetServiceCentreAndNavigate(ServiceCentre serviceCentre)
        {
            try
            {
                var userState = await Mvx.Resolve<IServiceCentreService>().SetServiceCentre(serviceCentre);

                if (userState.State == RouteState.NoRouteClaimed)
                {
                    ShowViewModel<AvailableRoutesViewModel>();
                    return;
                }

                // Reached for every state other than NoRouteClaimed. The confirm result decides
                // between continuing the route and logging out.
                if (await DialogService.ConfirmAsync(
                    new ConfirmConfig
                    {
                        Title = BaseTextSource.GetText(locRouteClaimedTitle),
                        Message = BaseTextSource.GetText(locRouteClaimedMessage)
                    }))
                {
                    // The opener receives three things for the claimed route: its identity, a
                    // function that loads it through ContinueClaimedRoute under a busy indicator,
                    // and a callback that shows RouteViewModel for the same route with false as
                    // the last argument.
                    await RouteViewModelOpener.Open(userState.ContinueRoute.Name, userState.ContinueRoute.Code,
                        userState.ContinueRoute.RouteDateCode, () =>
                        {
                            return RunWithBusyIndicator(() =>
                            {
                                return
                                    Mvx.Resolve<IRouteService>()
                                        .ContinueClaimedRoute(userState.ContinueRoute.Name, userState.ContinueRoute.Code,
                                            userState.ContinueRoute.RouteDateCode);
                            }, BaseTextSource.GetText(locRouteDetails));
                        }, x =>
                        {
                            ShowViewModel<RouteViewModel, RouteViewModel.RouteViewModelInitParams>(new RouteViewModel.RouteViewModelInitParams(userState.ContinueRoute.Name, userState.ContinueRoute.Code,
                                userState.ContinueRoute.RouteDateCode, false));
                        });
                }
                else
                {
                    await LogOutUser();
                }
            }
            catch(Exception e)
            {
                LogService.Error("Error setting service center and navigating", e);
                DialogService.Alert(
                        BaseTextSource.GetText("ServiceCentreSelectionFailedException"));
            }
        }
    }
}
