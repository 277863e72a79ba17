/*
 * Builds the display list for a route. Each item is paired by position with its computed time, and
 * items are then split by their Completed flag. Pending items get first/last/pre-last positions
 * and running counts of on-time, early and late stops. Completed items get fixed defaults. GroupBy
 * yields whole groups in order of each key's first appearance, so when completed and pending items
 * alternate, the output order differs from the input order.
 */
using System;
using System.Collections.Generic;
using Courier.Converters.Interfaces;
using Courier.Models;
using Courier.Services.Eta.Interfaces;
using System.Linq;
using Splat;

namespace Courier.Services.Eta
{
    public class RouteItemCalculationService : IRouteItemCalculationService
    {
        private readonly ITimeCalculationService _timeCalculationService;
        private readonly ITimeConstraintConverter _timeConstraintConverter;

        public RouteItemCalculationService(
            ITimeCalculationService timeCalculationService = null,
            ITimeConstraintConverter timeConstraintConverter = null)
        {
            _timeCalculationService = timeCalculationService ?? Locator.Current.GetService<ITimeCalculationService>();
            _timeConstraintConverter = timeConstraintConverter ?? Locator.Current.GetService<ITimeConstraintConverter>();
        }

        public List<CalculatedRouteItem> Calculate(
            DateTimeOffset etaCalculationBaseTimeUtc,
            IReadOnlyCollection<RouteItem> routeItems)
        {
            // An empty route returns at once, without calling the time calculation service.
            if (!routeItems.Any())
            {
                return new List<CalculatedRouteItem>();
            }

            // These counters are captured by the lazy lambdas below and advance as ToList
            // enumerates, so each item sees the totals reached so far.
            var onTime = 0;
            var early = 0;
            var late = 0;
            // Zip relies on the time service returning exactly one entry per route item, in the
            // same order.
            return _timeCalculationService
                .Calculate(etaCalculationBaseTimeUtc, routeItems)
                .Zip(routeItems, (calculatedTime, routeItem) => (calculatedTime, routeItem))
                .GroupBy(pair => pair.routeItem.Completed)
                .SelectMany(grouping =>
                {
                    // Positions count only items in this group. Example: with 4 pending items this
                    // is 3, so index 3 is Last, index 2 is PreLast and 0 to 1 are Other.
                    int lastItemIndex = grouping.Count() - 1;
                    if (!grouping.Key)
                    {
                        // IsFirst means the first pending item, which is not necessarily the first
                        // item in the route.
                        return grouping.Select((pair, index) =>
                        {
                            // Pauses are not counted, but they still take a position index.
                            if (pair.routeItem is Stop stop)
                            {
                                var timeConstraint = _timeConstraintConverter.Merge(stop.TimeConstraints);
                                // If the merged constraint is null, or either bound or the
                                // calculated time is null, the lifted comparisons are false and
                                // the stop counts as on time.
                                if (timeConstraint?.DeliverAfterUtc > pair.calculatedTime)
                                {
                                    early++;
                                }
                                else if (timeConstraint?.DeliverBeforeUtc < pair.calculatedTime)
                                {
                                    late++;
                                }
                                else
                                {
                                    onTime++;
                                }
                            }

                            // The counts passed here already include this stop, because the
                            // increments above run first.
                            return new CalculatedRouteItem(
                                pair.routeItem,
                                pair.calculatedTime,
                                index == 0,
                                (index == lastItemIndex)
                                    ? StopPosition.Last
                                    : ((index == lastItemIndex - 1) ? StopPosition.PreLast : StopPosition.Other),
                                onTime,
                                early,
                                late);
                        });
                    }
                    
                    // Completed items get the counter values as they stand when this group is
                    // enumerated. These are zero if this group comes first and the final pending
                    // totals if it comes last.
                    return grouping.Select(pair => new CalculatedRouteItem(
                        pair.routeItem,
                        pair.calculatedTime,
                        false,
                        StopPosition.Other,
                        onTime,
                        early,
                        late));
                })
                .ToList();
        }
    }
}
