/*
 * A delivery time window with an optional earliest moment, an optional latest moment and a
 * constraint type. Either end may be null, and DeliveryAddress skips null ends when it merges
 * several windows.
 */
namespace Evrinor.Core.Models
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class Constraint
    {
        public Constraint() { }

        /// <summary>
        /// Takes the earliest bound first and the latest second, even though the body assigns them
        /// in the other order. DeliveryAddress passes both by name so the two cannot be swapped.
        /// </summary>
        public Constraint(DateTimeOffset? deliverAfterUtc, DateTimeOffset? deliverBeforeUtc, ConstraintType type)
        {
            this.DeliverBeforeUtc = deliverBeforeUtc;
            this.DeliverAfterUtc = deliverAfterUtc;
            this.ConstraintType = type;
        }

        #region Properties

        [DataMember(Name = "DeliverAfterUtc")]
        public DateTimeOffset? DeliverAfterUtc { get; set; }

        [DataMember(Name = "DeliverBeforeUtc")]
        public DateTimeOffset? DeliverBeforeUtc { get; set; }

        [DataMember(Name = "ConstraintType")]
        public ConstraintType ConstraintType { get; set; }

        #endregion Properties
    }
}
