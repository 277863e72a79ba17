/*
 * Route claim states numbered zero to three; NoRouteClaimed is the default.
 */
namespace Evrinor.Core.Models
{
    public enum RouteState : int
    {
        NoRouteClaimed = 0,
        RouteClaimed = 1,
        RouteAccepted = 2,
        RouteConfirmed = 3
    }
}
