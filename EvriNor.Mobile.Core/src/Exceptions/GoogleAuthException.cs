namespace EvriNor.Mobile.Core.Exceptions
{
    /// <summary>
    /// Signing in with a Google account failed.
    /// </summary>
    public class GoogleAuthException : System.Exception
    {
        public GoogleAuthException(string message = null, System.Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
