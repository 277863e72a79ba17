namespace EvriNor.Mobile.Core.Exceptions
{
    /// <summary>
    /// The sign-in service refused the user name or the password.
    /// </summary>
    public class InvalidCredentialsException : System.Exception
    {
        public InvalidCredentialsException(string message = null, System.Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
