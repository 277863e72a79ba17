/*
 * Walks the route items in order and returns one nullable time per item, keeping two running
 * clocks. One clock holds projected done times, starting from the resolved base. The other holds
 * the last actual completion time, starting from the raw base. Completed stops yield null. Pending
 * stops yield their arrival time. Completed pauses yield the completion time reached before them.
 * Pending pauses yield their projected start. The lambda changes captured state, so the result is
 * only correct when enumerated once, in order, as ToList does here.
 */
using System;
using System.Collections.Generic;
using Courier.Models;
using Courier.Services.Eta.Interfaces;
using System.Linq;
using Splat;

namespace Courier.Services.Eta
{
    public class TimeCalculationService : ITimeCalculationService
    {
        private readonly ITimeCalculationBaseResolver _timeCalculationBaseResolver;
        private readonly IDoneTimeCalculator _doneTimeCalculator;

        public TimeCalculationService(
            ITimeCalculationBaseResolver timeCalculationBaseResolver = null, 
            IDoneTimeCalculator doneTimeCalculator = null)
        {
            _timeCalculationBaseResolver = timeCalculationBaseResolver ?? Locator.Current.GetService<ITimeCalculationBaseResolver>();
            _doneTimeCalculator = doneTimeCalculator ?? Locator.Current.GetService<IDoneTimeCalculator>();
        }

        public List<DateTimeOffset?> Calculate(DateTimeOffset etaCalculationBaseTimeUtc, IReadOnlyCollection<RouteItem> routeItems)
        {
            // This clock starts at the raw base time and moves only on completed items.
            var lastCompletionTimeUtc = etaCalculationBaseTimeUtc;
            // This clock starts at the resolved base, which may be a later completion time, and
            // moves forward with each pending item.
            var previousItemDoneTimeUtc =
                _timeCalculationBaseResolver.ResolveTimeCalculationBaseTimeUtc(etaCalculationBaseTimeUtc, routeItems);
            return routeItems.Select((routeItem, index) =>
            {
                switch (routeItem)
                {
                    case Stop stop:
                    {
                        if (routeItem.Completed)
                        {
                            // Keeps the last known completion time when this item has none.
                            lastCompletionTimeUtc = routeItem.CompletionTimeUtc ?? lastCompletionTimeUtc;
                            return null;
                        }

                        // If DrivingTime is null, the arrival is null, yet the clock below still
                        // advances from the previous done time.
                        var drivingTimeUtc = previousItemDoneTimeUtc + stop.DrivingTime;
                        // Example: the previous stop is done at 10:00 and driving takes 20 min, so
                        // arrival is 10:20. The next done time is the later of 10:20 and the
                        // constraint's deliver-after time, plus the service time.
                        previousItemDoneTimeUtc = _doneTimeCalculator.CalculateDoneTimeUtc(drivingTimeUtc ?? previousItemDoneTimeUtc, stop.ServiceTime, stop.TimeConstraints);
                        return (DateTimeOffset?) drivingTimeUtc;
                    }
                    case Pause pause:
                        if (routeItem.Completed)
                        {
                            // A completed pause reports the completion time reached before it, not
                            // its own.
                            var previousDoneTime = lastCompletionTimeUtc;
                            lastCompletionTimeUtc = routeItem.CompletionTimeUtc ?? lastCompletionTimeUtc;
                            return previousDoneTime;
                        }

                        // A pending pause starts when the previous item is done and pushes the
                        // clock forward by its Duration.
                        var noValProp = previousItemDoneTimeUtc;
                        previousItemDoneTimeUtc = noValProp + pause.Duration;
                        return (DateTimeOffset?) noValProp;
                    default:
                        // Only Stop and Pause items are supported; any other route item type
                        // throws.
                        throw new ArgumentOutOfRangeException(nameof(routeItem), routeItem, null);
                }
            }).ToList();
        }
    }
}
