namespace Courier.Models
{
    /// <summary>
    /// Records that the driver dismissed the "not driving" popup of a route.
    /// </summary>
    public class PopupDismissal
    {
        public PopupDismissal(string routeId, string companyId)
        {
            RouteId = routeId;
            CompanyId = companyId;
        }

        public string RouteId { get; }

        public string CompanyId { get; }
    }
}
