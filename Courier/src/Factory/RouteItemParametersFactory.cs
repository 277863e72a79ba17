/*
 * Turns a route's stops and pauses into parameter objects that carry ids, addresses, completion
 * state, estimated times and position. When the route has out-of-order completions, nothing is
 * calculated, and every item gets default times, is not marked next and has StopPosition.Other.
 * Otherwise the calculation service returns one calculated item per route item, taking a base
 * time. CreateParameters then handles each one as a stop or a pause. A pause also needs the
 * following stop's ETA and merged time constraint, fetched through a callback that runs only for
 * pauses. It also needs counts for the rest of the route, taken as differences against the last
 * calculated item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Courier.Converters.Interfaces;
using Courier.Exceptions;
using Courier.Factory.Interfaces;
using Courier.Models;
using Courier.Services.Eta.Interfaces;
using Splat;

namespace Courier.Factory
{
    public class RouteItemParametersFactory : IRouteItemParametersFactory
    {
        private readonly IAddressConverter _addressConverter;
        private readonly ITimeConstraintConverter _timeConstraintConverter;

        /// <summary>
        /// Produces the estimated times, next-item flag, position and counters that
        /// CreateParameters reads from each CalculatedRouteItem.
        /// </summary>
        private readonly IRouteItemCalculationService _routeItemCalculationService;

        /// <summary>
        /// Arguments left null are resolved from Splat's Locator.Current. If nothing is registered
        /// there, the field stays null and the failure only shows at first use.
        /// </summary>
        public RouteItemParametersFactory(
            IAddressConverter addressConverter = null,
            ITimeConstraintConverter timeConstraintConverter = null,
            IRouteItemCalculationService routeItemCalculationService = null)
        {
            _addressConverter = addressConverter ?? Locator.Current.GetService<IAddressConverter>();
            _timeConstraintConverter = timeConstraintConverter ?? Locator.Current.GetService<ITimeConstraintConverter>();

            _routeItemCalculationService = routeItemCalculationService ?? Locator.Current.GetService<IRouteItemCalculationService>();
        }

        /// <summary>
        /// Returns one parameter object per route item, in the route's item order.
        /// </summary>
        public List<RouteItemParameters> ToRouteItemParameters(Route route, bool isForDriving)
        {
            // With out-of-order completions, the calculation service is never called.
            if (route.HasOutOfOrderCompletions)
            {
                return route.Items.Select(routeItem => CreateNonCalculatedParameters(route, routeItem, isForDriving)).ToList();
            }

            CalculatedRouteItem[] itemsWithCalculatedTime =
                _routeItemCalculationService.Calculate(route.TimeUsedAsBaseForCalculationUtc, route.Items).ToArray();

            // The last calculated item is the reference for every pause's counter differences. On
            // an empty calculation result this index throws.
            CalculatedRouteItem lastItem = itemsWithCalculatedTime[^1];

            int count = itemsWithCalculatedTime.Length;
            var result = new List<RouteItemParameters>();
            for (int index = 0; index < count; index++)
            {
                // A C# for loop shares one index variable across all iterations, so the closure
                // captures this per-iteration copy to keep its own position.
                int localIndex = index;
                var currentItemParameters = CreateParameters(
                    itemsWithCalculatedTime[localIndex],
                    lastItem,
                    route,
                    isForDriving,
                    () =>
                    {
                        // Scans forward from the item after the current one and skips pauses until
                        // the first Stop is found. It returns null when only pauses, or nothing,
                        // follow. CreateParameters calls this only for pauses, so stops never pay
                        // for the scan.
                        for (int nextIndex = localIndex + 1; nextIndex < count; nextIndex++)
                        {
                            CalculatedRouteItem nextItem = itemsWithCalculatedTime[nextIndex];
                            if (nextItem.RouteItem is Stop)
                            {
                                return nextItem;
                            }
                        }

                        return null;
                    });

                result.Add(currentItemParameters);
            }

            return result;
        }

        /// <summary>
        /// Builds parameters for a single item by id. In calculated mode it uses the same reference
        /// points as the list overload: the route's last item for counters and the first stop at or
        /// after the item.
        /// </summary>
        public RouteItemParameters ToRouteItemParameters(string routeItemId, Route route, bool isForDriving)
        {
            // Throws when no item has the id, and also for a route with no items, because All is
            // true on an empty sequence.
            if (route.Items.All(item => item.Id != routeItemId))
            {
                throw new RouteConversionException($"Stop with id {routeItemId} not found.");
            }

            if (route.HasOutOfOrderCompletions)
            {
                // If several items share the id, the first one is used.
                return CreateNonCalculatedParameters(route, route.Items.First(item => item.Id == routeItemId), isForDriving);
            }

            List<CalculatedRouteItem> calculatedItems =
                _routeItemCalculationService.Calculate(route.TimeUsedAsBaseForCalculationUtc, route.Items);

            // Drops every calculated item before the requested one. The requested item becomes
            // First() and the route's final item stays Last().
            List<CalculatedRouteItem> itemsFromRequested = calculatedItems
                .SkipWhile(itemWithCalculatedTime => itemWithCalculatedTime.RouteItem.Id != routeItemId)
                .ToList();

            // The next-stop search starts at the requested item itself. That still finds the
            // following stop, because it only runs when the requested item is a pause.
            return CreateParameters(
                itemsFromRequested.First(),
                itemsFromRequested.Last(),
                route,
                isForDriving,
                () => itemsFromRequested.FirstOrDefault(item => item.RouteItem is Stop));
        }

        /// <summary>
        /// The cast gives both switch arms a common result type. Times, next-stop data and counters
        /// are passed as default, and isNext as false.
        /// </summary>
        private RouteItemParameters CreateNonCalculatedParameters(Route route, RouteItem routeItem, bool isForDriving)
            => routeItem switch
            {
                Pause pause => (RouteItemParameters)CreatePauseParameters(route, pause, default, default, default, default, default, default, false, StopPosition.Other, isForDriving, route.Surveys),
                Stop stop => CreateStopParameters(route, stop, default, false, StopPosition.Other, isForDriving, route.Surveys),
                _ => throw new ArgumentOutOfRangeException(nameof(routeItem))
            };

        private RouteItemParameters CreateParameters(
            CalculatedRouteItem targetItem,
            CalculatedRouteItem lastItem,
            Route route,
            bool isForDriving,
            Func<CalculatedRouteItem> getNextStop)
        {
            switch (targetItem.RouteItem)
            {
                case Pause pause:
                    {
                        // These stay null and default when no stop follows the pause.
                        DateTimeOffset? nextStopEta = default;
                        TimeConstraint nextStopConstraint = default;

                        CalculatedRouteItem nextStop = getNextStop();
                        if (nextStop != null
                            && nextStop.RouteItem is Stop nextStopRouteItem)
                        {
                            nextStopEta = nextStop.CalculatedTime;
                            nextStopConstraint = _timeConstraintConverter.Merge(nextStopRouteItem.TimeConstraints);
                        }

                        // Each counter passed on is the last item's value minus the pause's value.
                        // For example, PreviousStopsOnTime of 7 on the last item and 3 on the
                        // pause gives 4 on-time stops for the remainder of the route.
                        return CreatePauseParameters(
                            route,
                            pause,
                            targetItem.CalculatedTime,
                            nextStopEta,
                            nextStopConstraint,
                            lastItem.PreviousStopsOnTime - targetItem.PreviousStopsOnTime,
                            lastItem.PreviousStopsEarly - targetItem.PreviousStopsEarly,
                            lastItem.PreviousStopsLate - targetItem.PreviousStopsLate,
                            targetItem.IsNext,
                            targetItem.StopPosition,
                            isForDriving,
                            route.Surveys);
                    }
                case Stop stop:
                    {
                        return CreateStopParameters(route, stop, targetItem.CalculatedTime, targetItem.IsNext, targetItem.StopPosition, isForDriving, route.Surveys);
                    }

                default:
                    // Reached only for a route item that is neither a Pause nor a Stop.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// An item without an address gets empty strings for both address forms, so the converter
        /// is only called with a non-null address. The all-others-completed flag excludes this stop
        /// by id, so it is true when the stop is the route's only item.
        /// </summary>
        private StopParameters CreateStopParameters(
            Route route,
            Stop stop,
            DateTimeOffset? calculatedTime,
            bool isNext,
            StopPosition stopPosition,
            bool isForDriving,
            IReadOnlyDictionary<string, Survey.Models.Basic.Survey> surveys)
            => new StopParameters(
                stop.Id,
                route.RouteDescription.Id,
                route.RouteDescription.CompanyId,
                stop.Location.Coordinates,
                stop.OnRouteInstructions,
                stop.ReceiverName,
                stop.Completed,
                stop.CompletionTimeUtc,
                stop.Location.Address != null
                    ? _addressConverter.ConvertToStringWithLinebreak(stop.Location.Address)
                    : string.Empty,
                stop.Location.Address != null
                    ? _addressConverter.ConvertToString(stop.Location.Address)
                    : string.Empty,
                calculatedTime,
                _timeConstraintConverter.Merge(stop.TimeConstraints),
                isNext,
                stopPosition,
                route.Items.Where(item => item.Id != stop.Id).All(s => s.Completed),
                isForDriving,
                route.RouteDescription.VehicleType,
                stop.Arrived,
                stop.ArrivalTimeUtc,
                stop.Assignments,
                stop.SequenceNumber,
                surveys);

        /// <summary>
        /// As with stops, the all-others-completed flag excludes this pause by id. Counters and
        /// next-stop values may be null or default, as they are in non-calculated mode.
        /// </summary>
        private PauseParameters CreatePauseParameters(
            Route route,
            Pause pause,
            DateTimeOffset? calculatedTime,
            DateTimeOffset? nextStopEta,
            TimeConstraint nextStopConstraint,
            int? nextStopsOnTime,
            int? nextStopsEarly,
            int? nextStopsLate,
            bool isNext,
            StopPosition stopPosition,
            bool isForDriving,
            IReadOnlyDictionary<string, Survey.Models.Basic.Survey> surveys)
            => new PauseParameters(
                pause.Id,
                route.RouteDescription.Id,
                route.RouteDescription.CompanyId,
                pause.Duration,
                calculatedTime,
                nextStopEta,
                nextStopConstraint,
                nextStopsOnTime,
                nextStopsEarly,
                nextStopsLate,
                pause.Completed,
                pause.CompletionTimeUtc,
                isNext,
                stopPosition,
                isForDriving,
                pause.Assignments,
                pause.SequenceNumber,
                route.Items.Where(item => item.Id != pause.Id).All(p => p.Completed),
                surveys);
    }
}
