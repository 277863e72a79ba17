/*
 * Contract mapping the transport route status onto the app's RouteStatus.
 */
using Courier.Dto;
using Courier.Models;

namespace Courier.Converters.Dto.Interfaces
{
    public interface IRouteStatusDtoConverter
    {
        RouteStatus ToRouteStatus(RouteStatusDto routeStatusDto);
    }
}
