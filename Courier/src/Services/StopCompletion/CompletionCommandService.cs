using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Courier.Models.Navigation;
using Courier.Models.Navigation.Interfaces;
using Courier.Services.RouteServices.Interfaces;
using Courier.Services.StopCompletion.Interfaces;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using Splat;

namespace Courier.Services.StopCompletion
{
    /// <summary>
    /// Decides where to go after a stop was completed. When that completed the route being driven,
    /// the route completion tracker ends the route and leads to the synchronisation; otherwise,
    /// while driving or after the next stop, the details of the route's next item follow, and
    /// from anywhere else the driver goes back.
    /// </summary>
    public class CompletionCommandService : ICompletionCommandService
    {
        private readonly IDrivingService _drivingService;
        private readonly IRouteMerger _routeMerger;
        private readonly IRouteCompletionTracker _routeCompletionTracker;
        private readonly IExceptionService _exceptionService;

        public CompletionCommandService(
            IDrivingService drivingService = null,
            IRouteMerger routeMerger = null,
            IRouteCompletionTracker routeCompletionTracker = null,
            IExceptionService exceptionService = null)
        {
            _drivingService = drivingService ?? Locator.Current.GetService<IDrivingService>();
            _routeMerger = routeMerger ?? Locator.Current.GetService<IRouteMerger>();
            _routeCompletionTracker = routeCompletionTracker ?? Locator.Current.GetService<IRouteCompletionTracker>();
            _exceptionService = exceptionService ?? Locator.Current.GetService<IExceptionService>();
        }

        public IObservable<INavigationArgs> HandleStopCompletion(
            string routeId,
            string companyId,
            bool isForDriving,
            bool isNext,
            bool isLast)
        {
            INavigationArgs next = isForDriving || isNext
                ? new RouteItemDetailsArgs(routeId, companyId)
                : new NavigateBack();
            if (!isLast)
            {
                return Observable.Return(next);
            }

            // The caches already hold the completion, so the merged route shows whether it was the
            // route's last open item.
            return _drivingService.Route
                .Take(1)
                .Where(route => route != null
                                && route.RouteDescription.Id == routeId
                                && route.RouteDescription.CompanyId == companyId)
                .SelectMany(route => _routeMerger.Merge(Observable.Return(route)).Take(1))
                .Select(route => route.Items.All(item => item.Completed))
                .DefaultIfEmpty(false)
                .SelectMany(routeCompleted => routeCompleted ? TrackRouteCompletion() : Observable.Return(next));
        }

        /// <summary>
        /// Listens before activating the tracker, so its navigation is not missed.
        /// </summary>
        private IObservable<INavigationArgs> TrackRouteCompletion() =>
            Observable.Create<INavigationArgs>(observer =>
            {
                var navigation = _routeCompletionTracker.Navigate.Take(1).Subscribe(observer);
                var tracking = _routeCompletionTracker.Activate(_exceptionService);
                return new CompositeDisposable(navigation, tracking);
            });
    }
}
