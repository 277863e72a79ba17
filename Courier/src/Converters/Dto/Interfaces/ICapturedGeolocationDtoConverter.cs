/*
 * Contract for turning a device location into a captured-geolocation DTO.
 */
using Courier.Dto;
using Courier.Models;

namespace Courier.Converters.Dto.Interfaces
{
    public interface ICapturedGeolocationDtoConverter
    {
        CapturedGeolocationDto FromDeviceLocation(DeviceLocation deviceLocation);
    }
}
