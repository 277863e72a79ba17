using System;

namespace Courier.Models
{
    /// <summary>
    /// A route item with its calculated time and the punctuality counts of the open stops up to and
    /// including it.
    /// </summary>
    public class CalculatedRouteItem
    {
        public CalculatedRouteItem(
            RouteItem routeItem,
            DateTimeOffset? calculatedTime,
            bool isNext,
            StopPosition stopPosition,
            int previousStopsOnTime,
            int previousStopsEarly,
            int previousStopsLate)
        {
            RouteItem = routeItem;
            CalculatedTime = calculatedTime;
            IsNext = isNext;
            StopPosition = stopPosition;
            PreviousStopsOnTime = previousStopsOnTime;
            PreviousStopsEarly = previousStopsEarly;
            PreviousStopsLate = previousStopsLate;
        }

        public RouteItem RouteItem { get; }

        public DateTimeOffset? CalculatedTime { get; }

        public bool IsNext { get; }

        public StopPosition StopPosition { get; }

        public int PreviousStopsOnTime { get; }

        public int PreviousStopsEarly { get; }

        public int PreviousStopsLate { get; }
    }
}
