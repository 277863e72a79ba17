/*
 * Updates the given map service for a route and returns a list of map points.
 */
using Courier.Models;
using Courier.Services.Map;
using Courier.Services.Map.Interfaces;
using System.Collections.Generic;

namespace Courier.Services.Interfaces
{
    public interface IRoutePreparationMapUpdater
    {
        List<Point> Update(IMapService mapService, Route route);
    }
}
