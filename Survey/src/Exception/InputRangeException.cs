/*
 * Defines which side of a range an input broke and an exception that carries it.
 * InputRangeException extends ValidationException with the violated side and an integer boundary.
 * Every constructor sets both after forwarding the id, message or inner exception to the base, and
 * TextException derives from it.
 */
namespace Survey.Exception
{
    /// <summary>
    /// LowerBoundaryViolation is assigned NotEnough, so both names share one value and a switch
    /// cannot list them as separate cases.
    /// </summary>
    public enum RangeViolationType
    {
        NotEnough,
        TooMany,
        // The name Courier reads for NotEnough.
        LowerBoundaryViolation = NotEnough
    }

    public class InputRangeException : ValidationException
    {
        public InputRangeException(
            string inputId,
            RangeViolationType rangeViolationType,
            int boundary)
            : base(inputId)
        {
            Reason   = rangeViolationType;
            Boundary = boundary;
        }

        protected InputRangeException(
            string inputId,
            RangeViolationType rangeViolationType,
            int boundary,
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(inputId, info, context)
        {
            Reason   = rangeViolationType;
            Boundary = boundary;
        }

        public InputRangeException(
            string inputId,
            RangeViolationType rangeViolationType,
            int boundary,
            string message)
            : base(inputId, message)
        {
            Reason   = rangeViolationType;
            Boundary = boundary;
        }

        public InputRangeException(
            string inputId,
            RangeViolationType rangeViolationType,
            int boundary,
            string message,
            System.Exception innerException)
            : base(inputId, message, innerException)
        {
            Reason   = rangeViolationType;
            Boundary = boundary;
        }

        public RangeViolationType Reason { get; }

        /// <summary>
        /// Integer limit that was crossed; Reason tells whether it acted as a lower or an upper
        /// limit.
        /// </summary>
        public int Boundary { get; }
    }
}
