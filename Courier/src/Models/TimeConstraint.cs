using System;

namespace Courier.Models
{
    /// <summary>
    /// A delivery window; either bound may be open (null).
    /// </summary>
    public class TimeConstraint
    {
        public DateTimeOffset? DeliverAfterUtc { get; set; }

        public DateTimeOffset? DeliverBeforeUtc { get; set; }

        public TimeConstraintType Type { get; set; }
    }
}
