namespace EvriNor.Mobile.Core.Exceptions
{
    /// <summary>
    /// The user closed the Google sign-in before it finished.
    /// </summary>
    public class GoogleAuthCancelledException : System.Exception
    {
        public GoogleAuthCancelledException(string message = null, System.Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
