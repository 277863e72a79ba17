/*
 * Validation error meaning an input was left without a value; it adds no state, and each
 * constructor passes its arguments unchanged to ValidationException, so InputId is the only detail
 * a handler receives.
 */
namespace Survey.Exception
{
    public class InputNotSetException : ValidationException
    {
        public InputNotSetException(string inputId)
            : base(inputId)
        {
        }

        protected InputNotSetException(
            string inputId,
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(inputId, info, context)
        {
        }

        public InputNotSetException(
            string inputId,
            string message)
            : base(inputId, message)
        {
        }

        public InputNotSetException(
            string inputId,
            string message,
            System.Exception innerException)
            : base(inputId, message, innerException)
        {
        }
    }
}
