namespace Courier.Exceptions
{
    /// <summary>
    /// Not every arrival, completed stop or answer could be uploaded.
    /// </summary>
    public class AssignmentCompletionException : System.Exception
    {
        public AssignmentCompletionException(string message = null, System.Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
