/*
 * Validation error for a file input, keeping the input id through ValidationException and
 * InputException and adding the offending file extension. Each constructor forwards the id and any
 * message or inner exception to the matching base constructor, then stores the extension.
 */
namespace Survey.Exception
{
    public class FileException : ValidationException
    {
        public FileException(
            string inputId,
            string extension)
            : base(inputId)
        {
            Extension = extension;
        }

        protected FileException(
            string inputId,
            string extension,
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(inputId, info, context)
        {
            Extension = extension;
        }

        public FileException(
            string inputId,
            string extension,
            string message)
            : base(inputId, message)
        {
            Extension = extension;
        }

        public FileException(
            string inputId,
            string extension,
            string message,
            System.Exception innerException)
            : base(inputId, message, innerException)
        {
            Extension = extension;
        }

        /// <summary>
        /// Set once by every constructor and read-only afterwards; it holds whatever string the
        /// caller passed, including null.
        /// </summary>
        public string Extension { get; }
    }
}
