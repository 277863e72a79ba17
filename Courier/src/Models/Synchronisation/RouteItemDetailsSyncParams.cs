using Courier.Models.Synchronisation.Interfaces;

namespace Courier.Models.Synchronisation
{
    /// <summary>
    /// The route item details follow the synchronisation.
    /// </summary>
    public class RouteItemDetailsSyncParams : ISynchronisationParameters
    {
    }
}
