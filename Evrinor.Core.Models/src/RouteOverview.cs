/*
 * Summary figures for one route: name and code, date code, distance, duration, stop and parcel
 * counts, calculation state, start time, start and end points, and vehicle type. A protected copy
 * constructor lets Route start from an existing overview. Computed properties format a description
 * and derive an arrival time and flags from these figures on every read.
 */
namespace Evrinor.Core.Models
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class RouteOverview
    {
        #region Public Properties

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "Code")]
        public string Code { get; set; }

        [DataMember(Name = "RouteDateCode")]
        public ulong RouteDateCode { get; set; }

        [DataMember(Name = "Distance")]
        public long Distance { get; set; }

        [DataMember(Name = "ExpectedDuration")]
        public TimeSpan ExpectedDuration { get; set; }

        [DataMember(Name = "Stops")]
        public int Stops { get; set; }

        [DataMember(Name = "Parcels")]
        public int Parcels { get; set; }
        
        [DataMember(Name = "PiecesToDeliver")]
        public int PiecesToDeliver { get; set; }

        [DataMember(Name = "PiecesToRetrieve")]
        public int PiecesToRetrieve { get; set; }

        [DataMember(Name = "UnresolvedItems")]
        public int UnresolvedItems { get; set; }

        [DataMember(Name = "LastCalculation")]
        public DateTime LastCalculation { get; set; }

        [DataMember(Name = "RecalculationState")]
        public RecalculationState RecalculationState { get; set; }

        /// <summary>
        /// Converts the UTC start to the device's local time and keeps only the time of day,
        /// dropping the date. It is null when no start time is set, and it is not serialized.
        /// </summary>
        public TimeSpan? ExpectedStartTime => ExpectedStartTimeUtc?.ToLocalTime().TimeOfDay;

        [DataMember] public DateTimeOffset? ExpectedStartTimeUtc { get; set; }

        [DataMember] public DateTimeOffset? LastClaimTimeUtc { get; set; }

        [DataMember(Name = "AmountOfTanglingLegs")]
        public int AmountOfTanglingLegs { get; set; }

        [DataMember(Name = "StartLocation")]
        public StartEndLocation StartLocation { get; set; }

        [DataMember(Name = "EndLocation")]
        public StartEndLocation EndLocation { get; set; }
        [DataMember]
        public VehicleType VehicleType { get; set; }

        #endregion
        #region Constructors
        public RouteOverview() { }
        /// <summary>
        /// Copies every value the main constructor accepts. StartLocation and EndLocation are not
        /// among them, so Route's constructor assigns those itself. Throws if overview is null.
        /// </summary>
        protected RouteOverview(RouteOverview overview) : this(overview.Name, overview.Code, overview.RouteDateCode, overview.Distance, overview.ExpectedDuration,
            overview.Stops, overview.Parcels, overview.PiecesToDeliver, overview.PiecesToRetrieve, overview.UnresolvedItems, overview.LastCalculation, overview.RecalculationState, overview.VehicleType, overview.ExpectedStartTimeUtc,
            overview.AmountOfTanglingLegs, overview.LastClaimTimeUtc)
        {
            
        }

        /// <summary>
        /// The last three parameters are optional. A missing start or claim time is stored as null,
        /// and the tangling-leg count defaults to zero.
        /// </summary>
        public RouteOverview(string name, string code, ulong routeDateCode, long distance, TimeSpan expectedDuration, int stops, int parcels,
            int piecesToDeliver, int piecesToRetrieve, int unresolvedItems, DateTime lastCalculation, RecalculationState recalculationState, VehicleType vehicleType,
            DateTimeOffset? expectedStartTimeUtc = null, int amountOfTanglingLegs = 0, DateTimeOffset? lastClaimTimeUtc = null)
        {
            this.Name = name;
            this.Code = code;
            this.RouteDateCode = routeDateCode;
            this.Distance = distance;
            this.ExpectedDuration = expectedDuration;
            this.Stops = stops;
            this.Parcels = parcels;
            this.PiecesToDeliver = piecesToDeliver;
            this.PiecesToRetrieve = piecesToRetrieve;
            this.UnresolvedItems = unresolvedItems;
            this.LastCalculation = lastCalculation;
            RecalculationState = recalculationState;
            ExpectedStartTimeUtc = expectedStartTimeUtc;
            LastClaimTimeUtc = lastClaimTimeUtc;
            AmountOfTanglingLegs = amountOfTanglingLegs;
            VehicleType = vehicleType;
        }
        #endregion

        #region Public computed properties

        /// <summary>
        /// Joins name and code with a hyphen, so Name "North" and Code "7" give "North-7". A null
        /// or empty code yields the name alone.
        /// </summary>
        public string RouteDescription => string.IsNullOrEmpty(this.Code) 
            ? this.Name : this.Name + "-" + this.Code;

        /// <summary>
        /// Adds the expected duration to the current local time, so the value moves forward on
        /// every read.
        /// </summary>
        public virtual DateTime ExpectedArrival => DateTime.Now.Add(this.ExpectedDuration);

        /// <summary>
        /// True only for a strictly positive duration; zero or negative durations give false.
        /// </summary>
        public virtual bool HasExpectedDuration => this.ExpectedDuration > new TimeSpan(0);

        /// <summary>
        /// True only for a strictly positive distance.
        /// </summary>
        public virtual bool HasTotalDistance => this.Distance > 0;

        #endregion
    }
}
