/*
 * A location provider that also accepts device locations pushed in through ProcessLocation.
 */
using Courier.Models;

namespace Courier.Services.Location.Interfaces
{
    public interface ILocationProcessor : ILocationProvider
    {
        void ProcessLocation(DeviceLocation deviceLocation);
    }
}
