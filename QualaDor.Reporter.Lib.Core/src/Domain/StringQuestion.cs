namespace QualaDor.Reporter.Lib.Core.Domain
{
    /// <summary>
    /// Question based on strings
    /// </summary>
    public class StringQuestion : ValiditableBaseQuestion<string>
    {
        /// <summary>
        /// Maximum length of the string.
        /// </summary>
        public int? MaxLength { get; set; }

        /// <summary>
        /// Minumum length of the string.
        /// </summary>
        public int? MinLength { get; set; }

        /// <summary>
        /// Returns the question as a human readible string.
        /// </summary>
        public override string ValueToString()
        {
            // A null Value is reported as an empty string, not as null.
            return !string.IsNullOrEmpty(Value) ? Value : string.Empty;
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
            var other = obj as StringQuestion;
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
                hashCode = (hashCode * 397) ^ MaxLength.GetHashCode();
                hashCode = (hashCode * 397) ^ MinLength.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// comparing based on both boundaries.
        /// </summary>
        /// <param name="other">other question implementation to compare with.</param>
        protected bool Equals(StringQuestion other)
        {
            // MinLength and MaxLength are not checked against each other here.
            return base.Equals(other) && MaxLength == other.MaxLength && MinLength == other.MinLength;
        }
    }
}
