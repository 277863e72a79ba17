/*
 * Overlays locally cached arrival and completion times onto routes as they arrive. Merge pairs
 * each non-null route with the latest arrival and completion collections from the completion
 * resources gate. CreateMergedRoute then builds a new Route and copies cached times onto items the
 * route does not yet show as arrived or completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Courier.Models;
using Courier.Services.RouteServices.Interfaces;
using Courier.Services.StopCompletion.Interfaces;
using Courier.ViewModels.Interfaces;
using Splat;

namespace Courier.Services.RouteServices
{
    public class RouteMerger : IRouteMerger
    {
        private readonly IMainServiceLocator _mainServiceLocator;

        public RouteMerger(IMainServiceLocator mainServiceLocator = null)
        {
            _mainServiceLocator = mainServiceLocator ?? Locator.Current.GetService<IMainServiceLocator>();
        }

        public IObservable<Route> Merge(IObservable<Route> routeAsync)
        {
            return routeAsync
                .Where(route => route != null)
                .CombineLatest(
                    _mainServiceLocator.CompletionResourcesGate
                        .SelectMany(resources => resources.Arrivals),
                    _mainServiceLocator.CompletionResourcesGate
                        .SelectMany(resources => resources.CompletedStops),
                    CreateMergedRoute);
        }

        private static Route CreateMergedRoute(
            Route route,
            IReadOnlyCollection<Arrival> cachedArrivals,
            IReadOnlyCollection<CompletedStop> cachedCompletions)
        {
            var routeId = route.RouteDescription.Id;
            var companyId = route.RouteDescription.CompanyId;
            // Only entries for this route and company count. When a stop has several cached
            // arrivals, Last keeps the one that comes last in the collection: entries at 10:00
            // then 10:05 for one stop give 10:05.
            var arrivalsDictionary =
                cachedArrivals
                    .Where(arrival => arrival.RouteId == routeId && arrival.CompanyId == companyId)
                    .GroupBy(arrival => arrival.StopId)
                    .ToDictionary(group => group.Key, group => group.Last());

            var completions =
                cachedCompletions
                    .Where(stop => stop.RouteId == routeId && stop.CompanyId == companyId)
                    .GroupBy(completedStop => completedStop.StopId)
                    .ToDictionary(group => group.Key, group => group.Last());

            var newRoute = new Route(route);

            // Only Stop items not yet arrived are touched, so an arrival the route already reports
            // keeps its own time. Stops with no cached arrival stay unchanged.
            foreach (var arrivalStop in newRoute.Items.Where(item => item is Stop { Arrived: false }).Cast<Stop>())
            {
                if (arrivalsDictionary.ContainsKey(arrivalStop.Id))
                {
                    arrivalStop.ArrivalTimeUtc = arrivalsDictionary[arrivalStop.Id].ArrivalTimeUtc;
                }
            }

            // Unlike the arrival loop, this covers every item, not only Stop items, and sets a
            // completion time only on items not already completed.
            foreach (var completedStop in newRoute.Items.Where(stop => !stop.Completed))
            {
                if (completions.ContainsKey(completedStop.Id))
                {
                    completedStop.CompletionTimeUtc = completions[completedStop.Id].CompletionTimeUtc;
                }
            }

            return newRoute;
        }
    }
}
