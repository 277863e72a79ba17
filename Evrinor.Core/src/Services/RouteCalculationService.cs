/*
 * Estimates arrival times for the stops of a route that are not yet delivered. It picks a start
 * time from the latest delivery, the expected start, the last claim and the last calculation, then
 * walks the undelivered stops in list order. Each stop arrives at the previous stop's end plus its
 * relative driving time, and ends no earlier than its DeliverAfter constraint.
 */
using Evrinor.Core.Interfaces.EvrinorService;
using Evrinor.Core.Models;
using System;
using System.Linq;

namespace Evrinor.Core.Services
{
    public class RouteCalculationService : IRouteCalculationService
    {
        public void CalculateArrivals(Route route)
        {
            var currentTimeUtc = CalculateStartTimeUtc(route);
            // For example, a start of 10:00 with stop A at 15 minutes driving and DeliverAfter
            // 10:30 gives A arrival 10:15 and end 10:30; stop B at 10 minutes then arrives at
            // 10:40. Delivered stops are skipped and keep their times.
            foreach (var deliveryAddress in route.DeliveryAddresses.Where(x => !x.Delivered))
            {
                deliveryAddress.ArrivalTimeUtc = CalculateArrivalUtc(currentTimeUtc, deliveryAddress);
                // Every stop is flagged as under recalculation unless the route is
                // Completed.
                deliveryAddress.UnderRecalculation = route.RecalculationState != RecalculationState.Completed;
                currentTimeUtc = CalculateEndTimeUtc(deliveryAddress);
            }
        }

        private static DateTimeOffset CalculateStartTimeUtc(Route route)
        {
            // Converted to UTC so it can be compared with the UTC times below.
            var lastCalculationInUtc = route.LastCalculation.ToUniversalTime();

            // Max over nullable times ignores nulls and gives null when no stop has been
            // delivered.
            var lastDeliveryTimeUtc = route.DeliveryAddresses
                .Max(x => x.DeliveredTimeUtc);

            if (lastDeliveryTimeUtc != null)
            {
                // When several stops share the latest delivery time, the first in list order
                // supplies the service duration.
                var lastAddressServiceTime = route.DeliveryAddresses
                    .First(x => x.DeliveredTimeUtc == lastDeliveryTimeUtc)
                    .ServiceDuration ?? TimeSpan.Zero;
                // For example, last calculation 09:00 and last delivery 10:00 with a 5-minute
                // service give a start of 09:55; a delivery before 09:00 gives 09:00.
                return lastDeliveryTimeUtc.Value > lastCalculationInUtc ? lastDeliveryTimeUtc.Value - lastAddressServiceTime : lastCalculationInUtc;
            }

            // With nothing delivered, the expected start wins if there is no claim yet or if it is
            // later than either the last claim or the last calculation.
            if (route.ExpectedStartTimeUtc != null && (route.LastClaimTimeUtc == null || (route.ExpectedStartTimeUtc > route.LastClaimTimeUtc || route.ExpectedStartTimeUtc > lastCalculationInUtc)))
            {
                return route.ExpectedStartTimeUtc.Value;
            }

            // A null last claim compares as false, so the last calculation is used.
            return route.LastClaimTimeUtc > lastCalculationInUtc ? route.LastClaimTimeUtc.Value : lastCalculationInUtc;
        }

        private static DateTimeOffset CalculateArrivalUtc(DateTimeOffset startTimeUtc, DeliveryAddress address)
        {
            if (address.RelativeDrivingTime == null)
            {
                // A stop with no driving time arrives at the start time itself.
                return startTimeUtc;
            }

            return startTimeUtc + address.RelativeDrivingTime.Value;
        }

        private static DateTimeOffset CalculateEndTimeUtc(DeliveryAddress address)
        {
            if (address.ArrivalTimeUtc == null)
            {
                // CalculateArrivals sets ArrivalTimeUtc just before calling this, so from there
                // the arrival is never null.
                throw new ArgumentNullException(nameof(address.ArrivalTimeUtc));
            }

            var deliverAfterUtc = address.CombinedConstraint?.DeliverAfterUtc;

            // A missing constraint compares as false, so the stop ends at its arrival.
            return deliverAfterUtc > address.ArrivalTimeUtc ? deliverAfterUtc.Value : address.ArrivalTimeUtc.Value;
        }
    }
}
