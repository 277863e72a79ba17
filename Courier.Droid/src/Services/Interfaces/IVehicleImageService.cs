/*
 * Declares a lookup that maps a vehicle type to an Android resource id.
 */
using Android.Graphics.Drawables;
using Courier.Models;

namespace Courier.Droid.Services.Interfaces
{
    public interface IVehicleImageService
    {
        int GetVehicleResourceId(VehicleType vehicleType);
    }
}
