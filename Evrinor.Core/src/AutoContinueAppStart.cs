/*
 * Decides the first screen: it loads the texts for the configured language, then reads a cached
 * route under a fixed key. It either opens the login screen or restores that route. Restoring
 * switches the app to live services for the stored domain through IMvxEvrinorApplication, then
 * opens RouteViewModel and starts route updates for the same route.
 */
using MvvmCross;
using MvvmCross.Plugin.JsonLocalization;
using MvvmCross.ViewModels;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Interfaces.EvrinorService;
using Evrinor.Core.Models.Navigation;
using Evrinor.Core.ViewModels;
using System;
using System.Threading.Tasks;
using QualaDor.Plugins.Logger;

namespace Evrinor.Core
{
    public class AutoContinueAppStart : MvxAppStart
    {
        /// <summary>
        /// Cache key of the SimpleRoute read at start.
        /// </summary>
        private const string _selectedRouteKey = "CachedSelectedSimpleRoute";

        private IMvxEvrinorApplication _mvxEvrinorApp;

        /// <summary>
        /// Static, so one logger is shared by every AutoContinueAppStart; it is resolved on first
        /// use.
        /// </summary>
        private static ILogService _logService;
        public ILogService LogService
        {
            get
            {
                _logService = _logService ?? Mvx.Resolve<ILogService>();
                return _logService;
            }
        }

        private IRouteMaintenanceServiceManager _routeMaintenance;
        public IRouteMaintenanceServiceManager RouteMaintenance
        {
            get
            {
                return _routeMaintenance ?? (_routeMaintenance = Mvx.Resolve<IRouteMaintenanceServiceManager>());
            }
        }

        public AutoContinueAppStart(IMvxApplication application, MvvmCross.Navigation.IMvxNavigationService navigationService)
            : base(application, navigationService)
        {
            // A hard cast: it throws if the application does not implement IMvxEvrinorApplication.
            _mvxEvrinorApp = (IMvxEvrinorApplication)application;
        }

        protected override async Task NavigateToFirstViewModel(object hint = null)
        {
            var settings = Mvx.Resolve<IEvrinorSettingsService>().Language;
            // Loaded before any navigation so the first view model finds its localized texts.
            Mvx.Resolve<IMvxTextProviderBuilder>().LoadResources(settings);

            var cachedRouteMaintenanceInformation = Mvx.Resolve<ILocalLiveCacheService>().GetObject<SimpleRoute>(_selectedRouteKey);
            // If the cache service returns no observable, the app goes straight to login.
            if (cachedRouteMaintenanceInformation == null)
            {
                await NavigationService.Navigate<LoginViewModel>();
            }
            else
            {
                // The callbacks are async lambdas passed as plain delegates, so this method
                // returns without awaiting their navigation.
                cachedRouteMaintenanceInformation.Subscribe(
                    async (simpleRoute) =>
                    {
                        // _mvxEvrinorApp is null only when the application passed in was null,
                        // because the constructor's cast throws for any other non-matching type.
                        if (simpleRoute == null || _mvxEvrinorApp == null)
                        {
                            await NavigationService.Navigate<LoginViewModel>();
                        }
                        else
                        {
                            // Must run before navigating, so RouteViewModel and route maintenance
                            // resolve live services for the stored domain rather than the stubs
                            // from Initialize.
                            _mvxEvrinorApp.SetDefaultEvrinorServiceImp();
                            await NavigationService.Navigate<RouteViewModel, RouteViewModel.RouteViewModelInitParams>(new RouteViewModel.RouteViewModelInitParams(simpleRoute.Name, simpleRoute.Code, simpleRoute.RouteDateCode, false));
                            RouteMaintenance.StartRouteUpdate(simpleRoute.Name, simpleRoute.Code, simpleRoute.RouteDateCode);
                        }
                    }
                    ,
                    async (ex) =>
                    {
                        // Any cache error is logged at debug level and falls back to the login
                        // screen.
                        LogService.DebugFormat("An error occured while getting the route from the cache. Exception: {0}", ex.Message);
                        await NavigationService.Navigate<LoginViewModel>();
                    }
                );
            }
        }
    }
}
