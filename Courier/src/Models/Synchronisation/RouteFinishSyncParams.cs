/*
 * Carries the route and company ids needed to finish a route once synchronisation completes; both
 * are fixed when it is constructed.
 */
using Courier.Models.Synchronisation.Interfaces;

namespace Courier.Models.Synchronisation
{
    /// <summary>
    /// Finishing the given route follows the synchronisation.
    /// </summary>
    public class RouteFinishSyncParams : ISynchronisationParameters
    {
        public RouteFinishSyncParams(string routeId, string companyId)
        {
            RouteId = routeId;
            CompanyId = companyId;
        }

        public string RouteId { get; }

        public string CompanyId { get; }
    }
}
