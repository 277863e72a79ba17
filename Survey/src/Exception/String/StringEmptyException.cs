/*
 * Signals an empty string; it derives straight from System.Exception and carries no input id, so
 * the catching code must itself know which input the string came from.
 */
namespace Survey.Exception.String
{
    public class StringEmptyException : System.Exception
    {
        public StringEmptyException()
        {
        }

        protected StringEmptyException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public StringEmptyException(string message)
            : base(message)
        {
        }

        public StringEmptyException(
            string message,
            System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
