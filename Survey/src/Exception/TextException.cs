/*
 * Range violation for a text input that adds nothing to InputRangeException. Each of its four
 * constructors passes the id, side, integer boundary and any message or inner exception straight
 * through, so code catching InputRangeException or ValidationException also catches it. Its only
 * distinction is its type, which a catch clause can match separately.
 */
namespace Survey.Exception
{
    public class TextException : InputRangeException
    {
        public TextException(
            string inputId,
            RangeViolationType rangeViolationType,
            int boundary)
            : base(inputId, rangeViolationType, boundary)
        {
        }

        protected TextException(
            string inputId,
            RangeViolationType rangeViolationType,
            int boundary,
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(inputId, rangeViolationType, boundary, info, context)
        {
        }

        public TextException(
            string inputId,
            RangeViolationType rangeViolationType,
            int boundary,
            string message)
            : base(inputId, rangeViolationType, boundary, message)
        {
        }

        public TextException(
            string inputId,
            RangeViolationType rangeViolationType,
            int boundary,
            string message,
            System.Exception innerException)
            : base(inputId, rangeViolationType, boundary, message, innerException)
        {
        }
    }
}
