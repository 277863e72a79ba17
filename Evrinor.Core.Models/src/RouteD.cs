/*
 * Per-stop timing and distance figures: arrival offsets and distances in a relative and an
 * absolute form, plus an expected arrival time. Distances arrive as whole meters and are wrapped
 * in Distance objects that also hold the kilometer value.
 */
using System.Runtime.Serialization;
using Evrinor.Core.Models.Utils;

namespace Evrinor.Core.Models
{

    using System;

    [DataContract]
    public class RouteD
    {

        public RouteD()
        { }


        /// <summary>
        /// Takes independent relative and absolute figures. Each meter count becomes its own
        /// Distance, so 2500 m gives Meters 2500 and Kilometers 2.5.
        /// </summary>
        public RouteD(
            TimeSpan? relativeArrival,
            TimeSpan? absoluteArrival,
            int relativedDistanceInMeters,
            int absoluteDistanceInMeters,
            DateTime? expectedArrivalTime)
        {
            this.RelativeArrival = relativeArrival;
            this.AbsoluteArrival = absoluteArrival;
            this.RelativeDistance = new Distance(relativedDistanceInMeters);
            this.AbsoluteDistance = new Distance(absoluteDistanceInMeters);
            this.ExpectedArrivalTime = expectedArrivalTime;
        }

        /// <summary>
        /// For when only absolute figures are known: the relative arrival and relative distance are
        /// filled with the same values. The two distances are separate Distance objects with equal
        /// contents.
        /// </summary>
        public RouteD(
           TimeSpan? absoluteArrival,
            int absoluteDistanceInMeters,
            DateTime? expectedArrivalTime)
        {
            this.AbsoluteArrival = absoluteArrival;
            this.RelativeArrival = absoluteArrival;
            this.AbsoluteDistance = new Distance(absoluteDistanceInMeters);
            this.RelativeDistance = new Distance(absoluteDistanceInMeters);
            this.ExpectedArrivalTime = expectedArrivalTime;
        }

        [DataMember(Name = "RelativeArrival")]
        public TimeSpan? RelativeArrival { get; set; }

        [DataMember(Name = "AbsoluteArrival")]
        public TimeSpan? AbsoluteArrival { get; set; }

        [DataMember(Name = "RelativeDistance")]
        public Distance RelativeDistance { get; set; }

        [DataMember(Name = "AbsoluteDistance")]
        public Distance AbsoluteDistance { get; set; }

        [DataMember(Name = "ExpectedArrivalTime")]
        public DateTime? ExpectedArrivalTime { get; set; }

    }

}
