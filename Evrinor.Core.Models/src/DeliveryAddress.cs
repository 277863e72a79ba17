/*
 * A stop on a route that groups the parcels delivered at one address with their sequence number,
 * route timing and delivery state. When built through the full constructor, it merges all parcel
 * time windows of one constraint type into a single CombinedConstraint. It does this by collecting
 * the dates, ordering them and then keeping the latest start and the earliest end. The
 * parameterless constructor skips that step, so CombinedConstraint stays null unless it is filled
 * in some other way.
 */
namespace Evrinor.Core.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract]
    public class DeliveryAddress
    {
        #region Properties

        /// <summary>
        /// The parcel collection is serialized under the name Description, not Parcels.
        /// </summary>
        [DataMember(Name = "Description")]
        public ICollection<Parcel> Parcels { get; set; }

        [DataMember(Name = "SequenceNumber")]
        public int SequenceNumber { get; set; }

        [DataMember(Name = "GroupIdentifier")]
        public string GroupIdentifier { get; set; }

        [DataMember(Name = "Location")]
        public Address Location { get; set; }

        /// <summary>
        /// Has a private setter, so outside code cannot replace the merged window; only the
        /// constructor computes it.
        /// </summary>
        [DataMember(Name = "CombinedConstraint")]
        public Constraint CombinedConstraint { get; private set; }

        [DataMember(Name = "RouteData")]
        public RouteD Details { get; set; }

        /// <summary>
        /// Derived and never stored: a stop counts as delivered exactly when it has a delivered
        /// time.
        /// </summary>
        [DataMember(Name = "IsDelivered")]
        public bool Delivered => DeliveredTimeUtc.HasValue;

        [DataMember(Name = "DeliveredTime")]
        public DateTimeOffset? DeliveredTimeUtc { get; set; }

        [DataMember(Name = "ArrivalTime")]
        public DateTimeOffset? ArrivalTimeUtc { get; set; }

        [DataMember(Name = "UnderRecalculation")]
        public bool UnderRecalculation { get; set; }

        [DataMember]
        public TimeSpan? DrivingTime { get; set; }

        [DataMember]
        public TimeSpan? RelativeDrivingTime { get; set; }

        [DataMember]
        public TimeSpan? ServiceDuration { get; set; }

        #endregion

        #region Constructors

        public DeliveryAddress()
        {
        }

        public DeliveryAddress(ICollection<Parcel> parcels, string groupIdentifier, Address location, RouteD routeDetails,
            int sequenceNumber, DateTimeOffset? deliveredTime = null, DateTimeOffset? arrivalTimeUtc = null,
            bool underRecalculation = false)
        {
            Parcels = parcels;
            GroupIdentifier = groupIdentifier;
            Location = location;
            SequenceNumber = sequenceNumber;
            Details = routeDetails;
            DeliveredTimeUtc = deliveredTime;
            ArrivalTimeUtc = arrivalTimeUtc;
            UnderRecalculation = underRecalculation;
            // Must run after Parcels is assigned, because the merge reads it. Both Parcels and
            // each parcel's Constraints must be non-null here, or SelectMany throws.
            CombineConstraints();
        }

        #endregion

        /// <summary>
        ///     We may assume that the delivery address only contains one type constraints at this point
        ///     (because of our divisions of stops)
        ///     Therefore, here we combine them to make our lives easier later on.
        /// </summary>
        private void CombineConstraints()
        {
            // Groups every constraint from every parcel by type, orders the groups by descending
            // ConstraintType value and takes the first. The chosen group is therefore the one with
            // the highest enum value, whatever its size.
            var mostFrequentConstraintType = Parcels.SelectMany(x => x.Constraints).GroupBy(x => x.ConstraintType)
                .OrderByDescending(x => x.Key).FirstOrDefault();
            // When no parcel has any constraint, there is no group, and CombinedConstraint is left
            // unset.
            if (mostFrequentConstraintType == null)
            {
                return;
            }
            var constraints = mostFrequentConstraintType.ToList();
            // Keeps the latest DeliverAfterUtc and the earliest DeliverBeforeUtc, which is the
            // overlap of the windows. For example, windows 09:00–12:00 and 10:00–11:30 combine to
            // 10:00–11:30. A side with no non-null value at all becomes null.
            CombinedConstraint = new Constraint(
                deliverAfterUtc: ExtractBiggest(constraints, x => x.DeliverAfterUtc != null,
                    x => x.DeliverAfterUtc),
                deliverBeforeUtc: ExtractSmallest(constraints, x => x.DeliverBeforeUtc != null,
                    x => x.DeliverBeforeUtc),
                type: mostFrequentConstraintType.Key);
        }

		/// <summary>
		/// Takes the first value from the ascending list, which is the earliest non-null date, or
		/// null if there is none.
		/// </summary>
		private DateTimeOffset? ExtractSmallest(IList<Constraint> source, Func<Constraint, bool> predicate,
			Func<Constraint, DateTimeOffset?> selector) =>
				(from date in Extract(source, predicate, selector) where date != null select date).FirstOrDefault();

		/// <summary>
		/// Takes the last value from the ascending list, which is the latest non-null date, or null
		/// if there is none.
		/// </summary>
		private DateTimeOffset? ExtractBiggest(IList<Constraint> source, Func<Constraint, bool> predicate,
			Func<Constraint, DateTimeOffset?> selector) =>
			(from date in Extract(source, predicate, selector) where date != null select date).LastOrDefault();

		/// <summary>
		/// Projects each constraint that passes the predicate through the selector and orders the
		/// results ascending. The callers then drop nulls and pick the first or last entry.
		/// </summary>
		private IOrderedEnumerable<DateTimeOffset?> Extract(IList<Constraint> source, Func<Constraint, bool> predicate, Func<Constraint, DateTimeOffset?> selector) =>
			(from constraint in source where predicate.Invoke(constraint) select selector.Invoke(constraint)).OrderBy(x => x);
    }
}
