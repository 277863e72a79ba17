using System.Globalization;

namespace QualaDor.Reporter.Lib.Core.Domain
{
    /// <summary>
    /// Question for integer values
    /// </summary>
    public class IntegerQuestion : ValiditableBaseQuestion<int?>
    {
        /// <summary>
        /// Minimum value the user can select.
        /// </summary>
        public int? MinValue { get; set; }

        /// <summary>
        /// Minimum value data question - dynamic content based on a datainput source.
        /// </summary>
        public IQuestion<int?> MinValueDataInput { get; set; }

        /// <summary>
        ///  Maximum value the user can select.
        /// </summary>
        public int? MaxValue { get; set; }

        /// <summary>
        /// Maximum value data question - dynamic content based on a datainput source.
        /// </summary>
        public IQuestion<int?> MaxValueDataInput { get; set; }

        /// <summary>
        /// Sets the question to the default string representation of int
        /// </summary>
        public override string ValueToString()
        {
            // Invariant culture keeps the output free of group separators, so 1234 stays "1234" on
            // every device.
            return Value == null ? null : Value.Value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// comparing based on both ranges.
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
            var other = obj as IntegerQuestion;
            return other != null && Equals(other);
        }

        /// <summary>
        /// Retrieves the hashcode that is based on the base implementation and the 2 ranges.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = base.GetHashCode();
                // MinValueDataInput and MaxValueDataInput take no part in equality or hashing.
                hashCode = (hashCode * 397) ^ MinValue.GetHashCode();
                hashCode = (hashCode * 397) ^ MaxValue.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// comparing based on both ranges.
        /// </summary>
        /// <param name="other">other question implementation to compare with.</param>
        protected bool Equals(IntegerQuestion other)
        {
            // Lifted == on int? is true when both are null and false when only one is null.
            return base.Equals(other) && MinValue == other.MinValue && MaxValue == other.MaxValue;
        }
    }
}
