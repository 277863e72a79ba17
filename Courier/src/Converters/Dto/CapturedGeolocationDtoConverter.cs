/*
 * Copies a device location's time, latitude, longitude and course into a captured-geolocation DTO;
 * the location and its coordinates must not be null, since both are dereferenced.
 */
using Courier.Converters.Dto.Interfaces;
using Courier.Dto;
using Courier.Models;

namespace Courier.Converters.Dto
{
    public class CapturedGeolocationDtoConverter : ICapturedGeolocationDtoConverter
    {
        public CapturedGeolocationDto FromDeviceLocation(DeviceLocation deviceLocation) =>
            new CapturedGeolocationDto
            {
                CaptureMoment = deviceLocation.LocationTimeUtc,
                Latitude = deviceLocation.Coordinates.Latitude,
                Longitude = deviceLocation.Coordinates.Longitude,
                Course = deviceLocation.Course
            };
    }
}
