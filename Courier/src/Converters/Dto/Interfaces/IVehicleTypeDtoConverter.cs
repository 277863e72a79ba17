/*
 * Contract mapping a vehicle type DTO onto the app's VehicleType.
 */
using Courier.Dto;
using Courier.Models;

namespace Courier.Converters.Dto.Interfaces
{
    public interface IVehicleTypeDtoConverter
    {
        VehicleType ToVehicleType(VehicleTypeDto vehicleTypeDto);
    }
}
