/*
 * Helper set up through Init with an address, coordinates and a vehicle type; it exposes marker
 * icon bytes, a location and a navigate command.
 */
using System.Windows.Input;
using Evrinor.Core.Models;

namespace Evrinor.Core.Helpers
{
    public interface IEndLocationNavigationHelper
    {
        byte[] MarkerIcon { get; }
        string RawAddress { get; }
        GeoLocation GeoLocation { get; }

        ICommand NavigateToEndAddress { get; }

        void Init(string readableAddress, double latitude, double longitude, VehicleType vehicleType);
    }
}
