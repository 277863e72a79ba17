/*
 * Builds a route description from an offered-tour DTO and a company id supplied by the caller,
 * handing vehicle type and status to their own converters.
 */
using Courier.Converters.Dto.Interfaces;
using Courier.Dto;
using Courier.Models;
using Splat;

namespace Courier.Converters.Dto
{
    /// <summary>
    /// Describes an offered tour; its planned distance becomes the route's total distance.
    /// </summary>
    public class AvailableRouteDtoConverter : IAvailableRouteDtoConverter
    {
        private readonly IRouteStatusDtoConverter _routeStatusDtoConverter;
        private readonly IVehicleTypeDtoConverter _vehicleTypeDtoConverter;

        public AvailableRouteDtoConverter(
            IRouteStatusDtoConverter routeStatusDtoConverter = null,
            IVehicleTypeDtoConverter vehicleTypeDtoConverter = null)
        {
            // Converters not passed in are looked up in Splat's locator.
            _routeStatusDtoConverter = routeStatusDtoConverter ?? Locator.Current.GetService<IRouteStatusDtoConverter>();
            _vehicleTypeDtoConverter = vehicleTypeDtoConverter ?? Locator.Current.GetService<IVehicleTypeDtoConverter>();
        }

        /// <summary>
        /// Arguments follow the constructor's positional order: planned start, estimated end,
        /// vehicle type, then status; the original planned distance in meters is passed last as the
        /// route's distance.
        /// </summary>
        public RouteDescription ToRouteDescription(string companyId, AvailableRouteDto availableRouteDto) =>
            new RouteDescription(
                availableRouteDto.Identifier,
                companyId,
                availableRouteDto.Name,
                availableRouteDto.PlannedStartTime,
                availableRouteDto.EstimatedEndTime,
                _vehicleTypeDtoConverter.ToVehicleType(availableRouteDto.VehicleType),
                _routeStatusDtoConverter.ToRouteStatus(availableRouteDto.Status),
                availableRouteDto.OriginalPlannedDistanceMeters);
    }
}
