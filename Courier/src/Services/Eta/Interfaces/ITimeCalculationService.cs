using System;
using System.Collections.Generic;
using Courier.Models;

namespace Courier.Services.Eta.Interfaces
{
    public interface ITimeCalculationService
    {
        /// <summary>
        /// The expected time of each item, in item order: the ETA of an open stop, the start of a
        /// pause; null for a completed stop.
        /// </summary>
        List<DateTimeOffset?> Calculate(DateTimeOffset etaCalculationBaseTimeUtc, IReadOnlyCollection<RouteItem> routeItems);
    }
}
