namespace Courier.Exceptions
{
    /// <summary>
    /// The server refused the routes because the account has no access to them.
    /// </summary>
    public class PermissionsException : System.Exception
    {
        public PermissionsException(string message = null, System.Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
