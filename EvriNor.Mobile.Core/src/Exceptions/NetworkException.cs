namespace EvriNor.Mobile.Core.Exceptions
{
    /// <summary>
    /// The device could not reach the server.
    /// </summary>
    public class NetworkException : System.Exception
    {
        public NetworkException(string message = null, System.Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
