/*
 * Data shapes for the courier's journeys as returned by the service. Journeys is a plain list of
 * Journey, and each Journey carries package and piece counts, duration, distance and a
 * recalculation status.
 */
namespace Evrinor.Service.Refit.RestObjects
{
    using System.Collections.Generic;
    using JsonConverter = Newtonsoft.Json.JsonConverterAttribute;
    using JsonProperty = Newtonsoft.Json.JsonPropertyAttribute;

    public class Journeys
        : List<Journey>
    {

    }

    public class Journey
    {
        public string Name { get; set; }

        public string Code { get; set; }

        /// <summary>
        /// The startMoment alias applies both when Refit builds request parameters from this object
        /// and when Json.NET reads or writes it, so both sides use the same name for RouteDateCode.
        /// </summary>
        [global::Refit.AliasAs("startMoment")]
        [JsonProperty(PropertyName = "startMoment")]
        public ulong? RouteDateCode { get; set; }

        public int NumberOfPackages { get; set; }

        public int NumberOfArrivals { get; set; }

        public int PiecesToDeliver { get; set; }

        public int PiecesToRetrieve { get; set; }

        public long Duration { get; set; }

        public RecalculationStatus RecalculationStatus { get; set; }

        public long TotalDistance { get; set; }
        public ulong? PlannedStartTime { get; set; }
        public ulong? LastClaimTime { get; set; }
        public int AmountOfTanglingLegs { get; set; }
        public string VehicleType { get; set; }
    }

    public class RecalculationStatus
    {
        public bool NeedsRecalculation { get; set; }
        public bool Completed { get; set; }
        public bool Started { get; set; }
        public ulong? LastCalculation { get; set; }
    }
}
