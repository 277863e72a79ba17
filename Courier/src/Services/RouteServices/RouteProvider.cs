/*
 * Keeps one observable route for a given route and company id, fed by a route receiver and by
 * explicit fetches. Each incoming route is first pushed to the driving service if it is the route
 * being driven, then merged with cached arrivals and completions. The shared stream is multicast
 * through a BehaviorSubject. RequestRoute writes fetched routes into that same subject so current
 * subscribers see them.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Courier.Factory.Service.Interfaces;
using Courier.Models;
using Courier.Services.Rest.Interfaces;
using Courier.Services.RouteServices.Interfaces;
using EvriNor.Mobile.Core.Extensions;
using Splat;

namespace Courier.Services.RouteServices
{
    public class RouteProvider : IRouteProvider
    {
        private readonly string _routeId;
        private readonly string _companyId;
        private readonly IRouteFetchService _routeFetchService;
        private readonly IDrivingService _drivingService;
        private readonly IRouteMerger _routeMerger;

        /// <summary>
        /// The subject is seeded with null, so a subscriber that arrives before any route has been
        /// merged receives null first.
        /// </summary>
        private readonly BehaviorSubject<Route> _route = new(null);

        public RouteProvider(
            string routeId,
            string companyId,
            IRouteFetchService routeFetchService = null,
            IRouteReceiverFactory routeReceiverFactory = null,
            IDrivingService drivingService = null,
            IRouteMerger routeMerger = null)
        {
            _routeId = routeId;
            _companyId = companyId;
            _routeFetchService = routeFetchService ?? Locator.Current.GetService<IRouteFetchService>();
            _drivingService = drivingService ?? Locator.Current.GetService<IDrivingService>();
            routeReceiverFactory = routeReceiverFactory ?? Locator.Current.GetService<IRouteReceiverFactory>();
            _routeMerger = routeMerger ?? Locator.Current.GetService<IRouteMerger>();

            var routesReceiver = routeReceiverFactory.Create(_routeId, _companyId);

            // The driving service's current route is read once and used only when its route and
            // company ids match, which gives an immediate value when this route is being driven.
            Route = UpdateCacheAndMerge(
                        routesReceiver.Route
                            .Merge(
                                _drivingService.Route
                                    .Take(1)
                                    .Where(currentRoute =>
                                        currentRoute != null && currentRoute.RouteDescription.Id == _routeId &&
                                        currentRoute.RouteDescription.CompanyId == _companyId)))
                    .Multicast(_route)
                    .RefCount();
        }

        /// <summary>
        /// RefCount connects the source at the first subscriber and disconnects when the last one
        /// leaves, while the subject keeps the latest value.
        /// </summary>
        public IObservable<Route> Route { get; }

        public IObservable<Unit> RequestRoute()
        {
            // Take(1) ends the fetch after the first merged route. Pushing that route into _route
            // lets Route subscribers receive it without a second fetch.
            return UpdateCacheAndMerge(_routeFetchService.FetchRoute(_routeId, _companyId))
                .Take(1)
                .Do(route => _route.OnNext(route))
                .Select(_ => Unit.Default)
                .PublishLast()
                .PermanentConnect();
        }

        private IObservable<Route> UpdateCacheAndMerge(IObservable<Route> routeAsync)
        {
            return _routeMerger
                .Merge(
                    routeAsync
                        .Where(route => route != null)
                        .SelectMany(UpdateDrivingRoute));
        }

        private IObservable<Route> UpdateDrivingRoute(Route route)
        {
            // Only the driving route at subscription time is compared. The route passes on after
            // each value UpdateRoute emits, or once when no update is needed.
            return _drivingService.Route
                .Take(1)
                .SelectMany(currentRoute =>
                {
                    if (currentRoute != null && route.RouteDescription.Id == currentRoute.RouteDescription.Id &&
                        route.RouteDescription.CompanyId == currentRoute.RouteDescription.CompanyId)
                    {
                        return _drivingService.UpdateRoute(route);
                    }

                    return Observable.Return(Unit.Default);
                })
                .Select(_ => route);
        }
    }
}
