/*
 * Root of the survey input exceptions: it derives from System.Exception and records the id of the
 * input that failed, which every constructor sets from its first argument.
 */
namespace Survey.Exception
{
    public class InputException : System.Exception
    {
        public InputException(string inputId)
        {
            InputId = inputId;
        }

        protected InputException(
            string inputId,
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            InputId = inputId;
        }

        public InputException(
            string inputId,
            string message)
            : base(message)
        {
            InputId = inputId;
        }

        public InputException(
            string inputId,
            string message,
            System.Exception innerException)
            : base(message, innerException)
        {
            InputId = inputId;
        }

        /// <summary>
        /// Never reassigned after construction; subclasses do not set it themselves but pass the id
        /// through their base calls.
        /// </summary>
        public string InputId { get; }
    }
}
