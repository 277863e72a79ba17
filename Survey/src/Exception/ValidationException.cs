/*
 * Middle layer between InputException and the concrete validation errors for files, unset inputs,
 * ranges and numbers. It adds no state, and each constructor forwards the id, message and inner
 * exception, so catching it covers every subclass while keeping InputId.
 */
namespace Survey.Exception
{
    public class ValidationException : InputException
    {
        public ValidationException(string inputId)
            : base(inputId)
        {
        }

        protected ValidationException(
            string inputId,
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(inputId, info, context)
        {
        }

        public ValidationException(
            string inputId,
            string message)
            : base(inputId, message)
        {
        }

        public ValidationException(
            string inputId,
            string message,
            System.Exception innerException)
            : base(inputId, message, innerException)
        {
        }
    }
}
