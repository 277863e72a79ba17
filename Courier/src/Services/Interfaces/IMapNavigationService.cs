/*
 * A navigation target with an id and display name, which navigates to coordinates with a
 * description and vehicle type.
 */
using Courier.Models;

namespace Courier.Services.Interfaces
{
    public interface IMapNavigationService
    {
        string Id { get; }

        string Name { get; }

        void Navigate(Coordinates coordinates, string description, VehicleType vehicleType);
    }
}
