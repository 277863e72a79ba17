using System;
using System.Collections.Generic;
using Courier.Models;

namespace Courier.Services.Eta.Interfaces
{
    public interface ITimeCalculationBaseResolver
    {
        /// <summary>
        /// The time the calculation of the open items starts from.
        /// </summary>
        DateTimeOffset ResolveTimeCalculationBaseTimeUtc(DateTimeOffset suggestedBaseTimeUtc, IEnumerable<RouteItem> routeItems);
    }
}
