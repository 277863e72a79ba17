using System;
using System.Globalization;

namespace QualaDor.Reporter.Lib.Core.Domain
{
    /// <summary>
    /// Type of question for dates
    /// </summary>
    public class DateQuestion : ValiditableBaseQuestion<DateTime?>
    {
        /// <summary>
        /// "d" is the culture's short date pattern. For nl-NL this gives day-month-year such as
        /// 31-12-2020.
        /// </summary>
        private const string STRING_REPRESENTATION = "d";

        /// <summary>
        /// Maximum date the user can select.
        /// </summary>
        public DateTime? MaxDate { get; set; }

        /// <summary>
        /// Minimum date the user can select.
        /// </summary>
        public DateTime? MinDate { get; set; }

        /// <summary>
        /// Returns the value as a short date string in the Dutch culture
        /// </summary>
        public override string ValueToString()
        {
            // Fixed to nl-NL so output does not depend on the device culture.
            var dutch = new CultureInfo("nl-NL");
            return Value == null ? null : Value.Value.ToString(STRING_REPRESENTATION, dutch);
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
            var other = obj as DateQuestion;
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
        protected bool Equals(DateQuestion other)
        {
            // Nullable Equals is true when both bounds are null.
            return base.Equals(other) && MaxDate.Equals(other.MaxDate) && MinDate.Equals(other.MinDate);
        }
    }
}
