/*
 * Validation error for a numeric input outside its range. It reuses RangeViolationType but derives
 * straight from ValidationException, so a catch on InputRangeException does not see it, and its
 * boundary is a double instead of an int.
 */
namespace Survey.Exception
{
    public class NumberException : ValidationException
    {
        public NumberException(
            string inputId,
            RangeViolationType rangeViolationType,
            double boundary)
            : base(inputId)
        {
            RangeViolationType = rangeViolationType;
            Boundary           = boundary;
        }

        protected NumberException(
            string inputId,
            RangeViolationType rangeViolationType,
            double boundary,
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(inputId, info, context)
        {
            RangeViolationType = rangeViolationType;
            Boundary           = boundary;
        }

        public NumberException(
            string inputId,
            RangeViolationType rangeViolationType,
            double boundary,
            string message)
            : base(inputId, message)
        {
            RangeViolationType = rangeViolationType;
            Boundary           = boundary;
        }

        public NumberException(
            string inputId,
            RangeViolationType rangeViolationType,
            double boundary,
            string message,
            System.Exception innerException)
            : base(inputId, message, innerException)
        {
            RangeViolationType = rangeViolationType;
            Boundary           = boundary;
        }

        /// <summary>
        /// The property shares its type's name; inside the class, RangeViolationType.TooMany still
        /// resolves to the enum member under the C# rule for a member named like its type.
        /// </summary>
        public RangeViolationType RangeViolationType { get; }

        /// <summary>
        /// Kept as a double so that fractional limits such as 2.5 pass through unchanged.
        /// </summary>
        public double Boundary { get; }
    }
}
