using Courier.Models.Synchronisation.Interfaces;

namespace Courier.Models.Synchronisation
{
    /// <summary>
    /// The available routes follow the synchronisation.
    /// </summary>
    public class AvailableRoutesSyncParams : ISynchronisationParameters
    {
    }
}
