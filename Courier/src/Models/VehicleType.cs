/*
 * Lists the vehicle kinds that a location route item's parameters carry.
 */
namespace Courier.Models
{
    public enum VehicleType
    {
        /// <summary>
        /// Car has the value 0, so an unset VehicleType reads as Car.
        /// </summary>
        Car,
        Bike,
        Truck
    }
}
