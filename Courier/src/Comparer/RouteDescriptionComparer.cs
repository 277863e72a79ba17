/*
 * Orders route descriptions by a chain of keys. The first key is the local calendar day of the UTC
 * start time. Within a day, Driving routes come ahead of all others, then exact start time
 * decides, then name in the current culture, then Id. Each key is consulted only when all earlier
 * ones tie.
 */
using System;
using System.Collections.Generic;
using Courier.Models;

namespace Courier.Comparer
{
    public class RouteDescriptionComparer : IComparer<RouteDescription>
    {
        public int Compare(RouteDescription x, RouteDescription y)
        {
            if (ReferenceEquals(x, y))
                return 0;
            // Null sorts before any non-null route, so a null y makes x the greater one.
            if (ReferenceEquals(y, null))
                return 1;
            if (ReferenceEquals(x, null))
                return -1;

            // Order routes by date ascending; i.e. older routes first.
            var dateCompare = x.StartTimeUtc.ToLocalTime().Date.CompareTo(y.StartTimeUtc.ToLocalTime().Date);
            if (dateCompare != 0)
                return dateCompare;

            // Only Driving is singled out here. Any two statuses that are both not Driving count
            // as equal, which leaves their order to start time.
            var statusCompare = Compare(x.Status, y.Status);
            if (statusCompare != 0)
                return statusCompare;

            // Within the same local day the full UTC instant decides, e.g. a 08:00 start sorts
            // before a 09:30 start.
            var startTimeCompare = x.StartTimeUtc.CompareTo(y.StartTimeUtc);
            if (startTimeCompare != 0)
                return startTimeCompare;

            var nameCompare = String.Compare(x.Name, y.Name, StringComparison.CurrentCulture);
            if (nameCompare != 0)
                return nameCompare;

            return String.Compare(x.Id, y.Id, StringComparison.InvariantCulture);
        }

        private int Compare(RouteStatus x, RouteStatus y)
        {
            if (x == y)
                return 0;
            if (x == RouteStatus.Driving)
                return -1;
            if (y == RouteStatus.Driving)
                return 1;
            return 0;
        }
    }
}
