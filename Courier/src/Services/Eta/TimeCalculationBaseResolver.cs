/*
 * Chooses the base time for projecting the remaining ETAs. It uses the suggested time unless the
 * last completed item in list order has an unsynced completion time, or finished later than the
 * suggested time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Courier.Models;
using Courier.Services.Eta.Interfaces;

namespace Courier.Services.Eta
{
    public class TimeCalculationBaseResolver : ITimeCalculationBaseResolver
    {
        public DateTimeOffset ResolveTimeCalculationBaseTimeUtc(
            DateTimeOffset suggestedBaseTimeUtc,
            IEnumerable<RouteItem> routeItems)
        {
            var lastCompletedStop = routeItems.LastOrDefault(stop => stop.Completed);
            if (lastCompletedStop == null)
            {
                return suggestedBaseTimeUtc;
            }

            // An unsynced completion time wins even when it is earlier than the suggested time.
            if (lastCompletedStop.CompletionTimeUtc != null && !lastCompletedStop.CompletionSynced)
            {
                return lastCompletedStop.CompletionTimeUtc.Value;
            }

            // A null completion time makes this comparison false, so the suggested time is
            // returned.
            if (lastCompletedStop.CompletionTimeUtc > suggestedBaseTimeUtc)
            {
                return lastCompletedStop.CompletionTimeUtc.Value;
            }

            return suggestedBaseTimeUtc;
        }
    }
}
