/*
 * Contract for setting up the scanner profile on the device.
 */
namespace EvriNor.Mobile.Scan.Services.Interfaces
{
    public interface IDataWedgeProfileService
    {
        void CreateProfile();
    }
}
