/*
 * Watches the driven route and, once every stop on it is completed, stops driving and moves the
 * app to a synchronisation screen for that route. In Activate, the route from the driving service
 * passes through the route merger and is reduced to an all-completed flag. A change of that flag
 * to true, including a first route that is already complete, leads to StopDriving, then
 * NavigateSynchronisation, then a SynchronisationArgs push on Navigate. Navigate emits nothing
 * until Activate is called and its subscription stays alive.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Courier.Factory.ViewModel.Interfaces;
using Courier.Models.Navigation;
using Courier.Models.Navigation.Interfaces;
using Courier.Models.Synchronisation;
using Courier.Services.Interfaces;
using Courier.Services.RouteServices.Interfaces;
using Courier.ViewModels;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using Splat;

namespace Courier.Services.RouteServices
{
    public class RouteCompletionTracker : IRouteCompletionTracker
    {
        private readonly INavigationService _navigationService;
        private readonly IViewModelsFactory _viewModelsFactory;
        private readonly IRouteMerger _routeMerger;
        private readonly IDrivingService _drivingService;

        /// <summary>
        /// Private so that only the completion chain in Activate can push values; outside code sees
        /// it through the read-only Navigate.
        /// </summary>
        private readonly Subject<INavigationArgs> _navigate;
        
        public RouteCompletionTracker(INavigationService? navigationService = null, IViewModelsFactory? viewModelsFactory = null,
            IRouteMerger? routeMerger = null, IDrivingService? drivingService = null)
        {
            // Each dependency left as null falls back to the Splat service locator, so callers may
            // pass only the ones they want to replace.
            _navigationService = navigationService ?? Locator.Current.GetService<INavigationService>();
            _viewModelsFactory = viewModelsFactory ?? Locator.Current.GetService<IViewModelsFactory>();
            _routeMerger = routeMerger ?? Locator.Current.GetService<IRouteMerger>();
            _drivingService = drivingService ?? Locator.Current.GetService<IDrivingService>();
            _navigate = new Subject<INavigationArgs>();
            Navigate = _navigate.AsObservable();
        }

        public IObservable<INavigationArgs> Navigate { get; }

        /// <summary>
        /// Fires once each time the driven route goes from having open stops to having all stops
        /// completed; a route that stays complete does not trigger it again.
        /// </summary>
        public IDisposable Activate(IExceptionService exceptionService) =>
            _routeMerger.Merge(_drivingService.Route)
                .Where(route => route != null)
                .Select(route => (route, route.Items.All(stop => stop.Completed)))
                .DistinctUntilChanged(pair => pair.Item2)
                .Where(pair => pair.Item2)
                .SelectMany(pair =>
                {
                    // Ids are captured before StopDriving clears the route.
                    var routeId = pair.route.RouteDescription.Id;
                    var companyId = pair.route.RouteDescription.CompanyId;
                    // The server is not told about the stop here; the route is handed to
                    // synchronisation instead.
                    return _drivingService.StopDriving(false)
                        .SelectMany(_ => NavigateSynchronisation(routeId, companyId))
                        .Do(_ => _navigate.OnNext(new SynchronisationArgs(new RouteFinishSyncParams(routeId, companyId))));
                })
                .Catch<Unit, System.Exception>(e =>
                {
                    // Catch swaps the rest of the chain for a single Unit that then completes, so
                    // after any error tracking stops until Activate is called again.
                    exceptionService.Handle(e);
                    return Observable.Return(Unit.Default);
                })
                .Subscribe();

        /// <summary>
        /// The new view model gets the same route and company ids as the args pushed on Navigate,
        /// and each navigation result is turned into a Unit.
        /// </summary>
        private IObservable<Unit> NavigateSynchronisation(string routeId, string companyId) =>
            _navigationService
                .Navigate<SynchronisationViewModel>(_viewModelsFactory.CreateSynchronisationViewModel(
                    new RouteFinishSyncParams(routeId, companyId)))
                .Select(_ => Unit.Default);
    }
}
