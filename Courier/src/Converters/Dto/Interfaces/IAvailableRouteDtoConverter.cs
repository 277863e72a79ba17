using Courier.Dto;
using Courier.Models;

namespace Courier.Converters.Dto.Interfaces
{
    public interface IAvailableRouteDtoConverter
    {
        /// <summary>
        /// The description of a tour offered by the given company.
        /// </summary>
        RouteDescription ToRouteDescription(string companyId, AvailableRouteDto availableRouteDto);
    }
}
