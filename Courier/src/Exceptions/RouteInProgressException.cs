using Courier.Models;

namespace Courier.Exceptions
{
    /// <summary>
    /// Another route is already being driven; it is the one described.
    /// </summary>
    public class RouteInProgressException : System.Exception
    {
        public RouteInProgressException(string message, RouteDescription routeDescription)
            : base(message)
        {
            RouteDescription = routeDescription;
        }

        public RouteDescription RouteDescription { get; }
    }
}
