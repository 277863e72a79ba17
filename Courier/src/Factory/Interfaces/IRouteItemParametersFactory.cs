using System.Collections.Generic;
using Courier.Models;

namespace Courier.Factory.Interfaces
{
    public interface IRouteItemParametersFactory
    {
        /// <summary>
        /// The parameters of every item of the route, in route order.
        /// </summary>
        List<RouteItemParameters> ToRouteItemParameters(Route route, bool isForDriving);

        /// <summary>
        /// The parameters of one item; throws RouteConversionException when the route lacks it.
        /// </summary>
        RouteItemParameters ToRouteItemParameters(string routeItemId, Route route, bool isForDriving);
    }
}
