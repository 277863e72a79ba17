/*
 * Maps vehicle type DTOs to model vehicle types. SmallTruck and Truck both become Truck, so the
 * difference between them is not kept.
 */
using System;
using Courier.Converters.Dto.Interfaces;
using Courier.Dto;
using Courier.Models;

namespace Courier.Converters.Dto
{
    public class VehicleTypeDtoConverter : IVehicleTypeDtoConverter
    {
        /// <summary>
        /// Any other value throws an ArgumentException that carries no message.
        /// </summary>
        public VehicleType ToVehicleType(VehicleTypeDto vehicleTypeDto)
        {
            return vehicleTypeDto switch
            {
                VehicleTypeDto.Car => VehicleType.Car,
                VehicleTypeDto.Bike => VehicleType.Bike,
                VehicleTypeDto.Truck => VehicleType.Truck,
                VehicleTypeDto.SmallTruck => VehicleType.Truck,
                _ => throw new ArgumentException()
            };
        }
    }
}
