using System;

namespace QualaDor.Reporter.Lib.Core.Domain
{
    /// <summary>
    /// Type of question for TimeSpans (HH:mm:ss)
    /// </summary>
    public class TimeQuestion : ValiditableBaseQuestion<TimeSpan?>
    {
        private const string STRING_REPRESENTATION = "hh:mm:ss";

        /// <summary>
        /// Earliest time the user can select.
        /// </summary>
        public TimeSpan? BeginTime { get; set; }

        /// <summary>
        /// Latest time the user can select.
        /// </summary>
        public TimeSpan? EndTime { get; set; }

        /// <summary>
        /// Sets the question to the default string representation of timespan (HH:mm:ss)
        /// </summary>
        public override string ValueToString()
        {
            // Only the Hours part is printed, so days are dropped and 1.02:03:04 becomes
            // "02:03:04". The STRING_REPRESENTATION constant is not used here.
            return !Value.HasValue ? null : Value.Value.Hours.ToString("00") + ":" + Value.Value.Minutes.ToString("00") + ":" + Value.Value.Seconds.ToString("00");
        }

        /// <summary>
        /// comparing based on both boundaries.
        /// </summary>
        /// <param name="obj">the object representing a value to compare with.</param>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            var other = obj as TimeQuestion;
            return other != null && Equals(other);
        }

        /// <summary>
        /// Retrieves the hashcode that is based on the base implementation and the 2 boundaries.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = base.GetHashCode();
                hashCode = (hashCode * 397) ^ EndTime.GetHashCode();
                hashCode = (hashCode * 397) ^ BeginTime.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// comparing based on both boundaries.
        /// </summary>
        /// <param name="other">other question implementation to compare with.</param>
        protected bool Equals(TimeQuestion other)
        {
            return base.Equals(other) && EndTime.Equals(other.EndTime) && BeginTime.Equals(other.BeginTime);
        }
    }
}
