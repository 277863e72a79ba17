/*
 * Maps a recorded arrival to the DTO sent for its stop, handing the location to the geolocation
 * converter when there is one.
 */
using System.Linq;
using Courier.Converters.Dto.Interfaces;
using Courier.Dto;
using Courier.Models;
using Splat;

namespace Courier.Converters.Dto
{
    /// <summary>
    /// An arrival is reported for its stop; a missing location is sent as null.
    /// </summary>
    public class ArrivalDtoConverter : IArrivalDtoConverter
    {
        private readonly ICapturedGeolocationDtoConverter _capturedGeolocationDtoConverter;

        public ArrivalDtoConverter(ICapturedGeolocationDtoConverter capturedGeolocationDtoConverter = null)
        {
            // Without an injected converter, the one registered with Splat's locator is used.
            _capturedGeolocationDtoConverter = capturedGeolocationDtoConverter ?? Locator.Current.GetService<ICapturedGeolocationDtoConverter>();
        }

        /// <summary>
        /// The stop's id becomes the DTO Id, and the assignment ids are copied into a new list.
        /// </summary>
        public ArrivalDto FromArrival(Arrival arrival) =>
            new ArrivalDto
            {
                Id = arrival.StopId,
                ArrivalTime = arrival.ArrivalTimeUtc,
                CapturedGeolocation = arrival.DeviceLocation != null
                    ? _capturedGeolocationDtoConverter.FromDeviceLocation(arrival.DeviceLocation)
                    : null,
                Assignments = arrival.AssignmentIds.ToList()
            };
    }
}
