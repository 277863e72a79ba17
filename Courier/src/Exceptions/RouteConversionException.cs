namespace Courier.Exceptions
{
    /// <summary>
    /// A route could not be turned into what a screen shows, e.g. it lacks the requested item.
    /// </summary>
    public class RouteConversionException : System.Exception
    {
        public RouteConversionException(string message = null, System.Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
