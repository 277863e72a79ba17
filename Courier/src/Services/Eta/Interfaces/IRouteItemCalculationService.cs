using System;
using System.Collections.Generic;
using Courier.Models;

namespace Courier.Services.Eta.Interfaces
{
    public interface IRouteItemCalculationService
    {
        /// <summary>
        /// Each item with its calculated time, its position and the punctuality counts.
        /// </summary>
        List<CalculatedRouteItem> Calculate(DateTimeOffset etaCalculationBaseTimeUtc, IReadOnlyCollection<RouteItem> routeItems);
    }
}
