/*
 * Maps a vehicle type to the drawable resource used for its icon.
 */
using Courier.Droid.Services.Interfaces;
using Courier.Models;

namespace Courier.Droid.Services {
    public class VehicleImageService : IVehicleImageService {
        public int GetVehicleResourceId(VehicleType vehicleType) {
            switch (vehicleType) {
                case VehicleType.Bike:
                    return Resource.Drawable.ic_journey_36px;
                case VehicleType.Car:
                    return Resource.Drawable.route_icon_vehicle_car;
                // Any value other than Bike or Car, walking included, gets the walking icon.
                default:
                    return Resource.Drawable.route_icon_vehicle_walking;
            }
        }
    }
}
