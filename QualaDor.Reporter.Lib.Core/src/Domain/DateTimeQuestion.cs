using System;

namespace QualaDor.Reporter.Lib.Core.Domain
{
    /// <summary>
    /// Type of question for DateTime
    /// </summary>
    public class DateTimeQuestion : ValiditableBaseQuestion<DateTime?>
    {
        /// <summary>
        /// "u" writes the value as is and appends Z without converting to UTC, so the value is
        /// converted to UTC before it is written.
        /// </summary>
        private const string STRING_REPRESENTATION = "u";

        /// <summary>
        /// Maximum date the user can select.
        /// </summary>
        public DateTime? MaxDate { get; set; }

        /// <summary>
        /// Minimum date the user can select.
        /// </summary>
        public DateTime? MinDate { get; set; }

        /// <summary>
        /// Returns the value in the universal sortable date time format (yyyy-MM-dd HH:mm:ssZ)
        /// </summary>
        public override string ValueToString()
        {
            // No culture is passed, but the "u" pattern is invariant anyway.
            return Value == null ? null : Value.Value.ToUniversalTime().ToString(STRING_REPRESENTATION);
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
            var other = obj as DateTimeQuestion;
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
                hashCode = (hashCode * 397) ^ MaxDate.GetHashCode();
                hashCode = (hashCode * 397) ^ MinDate.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// comparing based on both boundaries.
        /// </summary>
        /// <param name="other">other question implementation to compare with.</param>
        protected bool Equals(DateTimeQuestion other)
        {
            return base.Equals(other) && MaxDate.Equals(other.MaxDate) && MinDate.Equals(other.MinDate);
        }
    }
}
