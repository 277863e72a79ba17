/*
 * Extension methods that turn a REST Journey into a core RouteOverview. Unix-millisecond
 * timestamps become DateTimeOffset values, distance and duration change units, the vehicle type
 * string is parsed leniently, and the recalculation flags collapse into one RecalculationState.
 * ToRoute only forwards to ConvertJourneyToRoute.
 */
namespace Evrinor.Service.Refit.Dtos
{
    using System;

    using Core.Models;
    using Core.Models.Utils;

    using Converters;
    using Location = Core.Models.Location;
    using System.Linq;
    using System.Collections.Generic;
    using RestObjects;

    public static class JourneyDTO
    {
        public static RouteOverview ToRoute(this Journey journeyToConvert)
        {
            return ConvertJourneyToRoute(journeyToConvert);
        }

        public static RouteOverview ConvertJourneyToRoute(this Journey journeyToConvert)
        {
            // The last calculation time is shifted to local time. When it has no value,
            // DateTime.MinValue is used.
            var recalculationTime = journeyToConvert.RecalculationStatus.LastCalculation.HasValue ? Utils.UnixTimeInMilisecondsToDateTimeUtc(journeyToConvert.RecalculationStatus.LastCalculation.Value).ToLocalTime() : DateTime.MinValue;

            DateTimeOffset? departureTime = null;
            if (journeyToConvert.PlannedStartTime.HasValue)
            {
                departureTime = Utils.UnixTimeInMilisecondsToDateTimeUtc(journeyToConvert.PlannedStartTime.Value);
            }

            DateTimeOffset? lastClaimTime = null;
            if (journeyToConvert.LastClaimTime.HasValue)
            {
                lastClaimTime = Utils.UnixTimeInMilisecondsToDateTimeUtc(journeyToConvert.LastClaimTime.Value);
            }

            VehicleType vehicleType;
            // Parsing ignores case. An unknown or null string leaves vehicleType at the enum's
            // default value, and the return value is not checked.
            Enum.TryParse(journeyToConvert.VehicleType, true, out vehicleType);

            // Duration is read as seconds, so 5400 becomes 1:30:00.
            return new RouteOverview(journeyToConvert.Name,
                journeyToConvert.Code,
                journeyToConvert.RouteDateCode.GetValueOrDefault(),
                journeyToConvert.TotalDistance / 1000, //from meters to kilometers
                new TimeSpan(0, 0, (int) journeyToConvert.Duration), //from seconds to timespan object
                journeyToConvert.NumberOfArrivals,
                journeyToConvert.NumberOfPackages,
                journeyToConvert.PiecesToDeliver,
                journeyToConvert.PiecesToRetrieve,
                0,
                recalculationTime,
                ConvertStatus(journeyToConvert.RecalculationStatus),
                vehicleType,
                departureTime,
                journeyToConvert.AmountOfTanglingLegs,
                lastClaimTime);
        }

        private static RecalculationState ConvertStatus(RecalculationStatus recalculationStatus)
        {
            // NeedsRecalculation takes precedence. If recalculation is not needed, has started or has not
            // completed, the state is Started.
            if (recalculationStatus.NeedsRecalculation && recalculationStatus.Started == false)
            {
                return RecalculationState.NeedsRecalculation;
            }
            // Reached when recalculation is not needed or has already started. For example,
            // NeedsRecalculation and Started both true with Completed set gives Completed.
            if (recalculationStatus.Completed)
            {
                return RecalculationState.Completed;
            }
            return RecalculationState.Started;
        }
    }
}
