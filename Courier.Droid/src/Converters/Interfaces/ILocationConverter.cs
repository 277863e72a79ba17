/*
 * Converts an Android Location fix into the shared DeviceLocation model.
 */
using Android.Locations;
using Courier.Models;

namespace Courier.Droid.Converters.Interfaces
{
    public interface ILocationConverter
    {
        DeviceLocation ToDeviceLocation(Location location);
    }
}
