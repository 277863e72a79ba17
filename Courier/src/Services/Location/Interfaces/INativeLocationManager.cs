/*
 * Adds starting and stopping of location tracking to the last-known-location lookup.
 */
namespace Courier.Services.Location.Interfaces
{
    public interface INativeLocationManager : ILastLocationAware
    {
        void StartTrackingLocations();

        void StopTrackingLocations();
    }
}
