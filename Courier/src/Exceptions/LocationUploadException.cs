namespace Courier.Exceptions
{
    /// <summary>
    /// Not every captured location could be uploaded.
    /// </summary>
    public class LocationUploadException : System.Exception
    {
        public LocationUploadException(string message = null, System.Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
