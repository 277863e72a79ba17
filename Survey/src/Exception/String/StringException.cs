/*
 * Reports a string that broke a range, giving the side crossed and an integer boundary. Like
 * StringEmptyException, it derives from System.Exception and holds no input id, so it sits outside
 * the ValidationException tree. Each constructor forwards any message or inner exception to the
 * base and then sets both properties.
 */
namespace Survey.Exception.String
{
    public class StringException : System.Exception
    {
        public StringException(
            RangeViolationType rangeViolationType,
            int boundary)
        {
            RangeViolationType = rangeViolationType;
            Boundary           = boundary;
        }

        protected StringException(
            RangeViolationType rangeViolationType,
            int boundary,
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            RangeViolationType = rangeViolationType;
            Boundary           = boundary;
        }

        public StringException(
            RangeViolationType rangeViolationType,
            int boundary,
            string message)
            : base(message)
        {
            RangeViolationType = rangeViolationType;
            Boundary           = boundary;
        }

        public StringException(
            RangeViolationType rangeViolationType,
            int boundary,
            string message,
            System.Exception innerException)
            : base(message, innerException)
        {
            RangeViolationType = rangeViolationType;
            Boundary           = boundary;
        }

        public RangeViolationType RangeViolationType { get; }

        /// <summary>
        /// Integer limit that was crossed, read together with RangeViolationType: with NotEnough it
        /// is the lower limit, with TooMany the upper one.
        /// </summary>
        public int Boundary { get; }
    }
}
