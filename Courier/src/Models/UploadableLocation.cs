using Courier.Models.Interfaces;

namespace Courier.Models
{
    /// <summary>
    /// A device location captured while driving a route, waiting to be uploaded.
    /// </summary>
    public class UploadableLocation : IRouteGrouped
    {
        public UploadableLocation(DeviceLocation deviceLocation, string companyId, string routeId)
        {
            DeviceLocation = deviceLocation;
            CompanyId = companyId;
            RouteId = routeId;
        }

        public DeviceLocation DeviceLocation { get; }

        public string CompanyId { get; }

        public string RouteId { get; }
    }
}
