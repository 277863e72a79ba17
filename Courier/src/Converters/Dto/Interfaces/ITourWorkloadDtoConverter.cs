using Courier.Dto;
using Courier.Models;

namespace Courier.Converters.Dto.Interfaces
{
    public interface ITourWorkloadDtoConverter
    {
        /// <summary>
        /// Turns a tour of the given company into a route.
        /// </summary>
        Route ToRoute(string companyId, TourWorkloadDto tourWorkloadDto);
    }
}
