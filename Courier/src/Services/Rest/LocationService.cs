/*
 * Uploads captured device locations with one request per company and route pair, and returns the
 * locations the backend accepted. The public UploadLocations passes the items to the grouping
 * upload service, whose callback is the private overload. Each group is converted to geolocation
 * DTOs and sent. A failed group is reported to the exception service and counts as none uploaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Courier.Converters.Dto.Interfaces;
using Courier.Dto;
using Courier.Models;
using Courier.Services.Rest.Interfaces;
using EvriNor.Mobile.Core.Extensions;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using Splat;

namespace Courier.Services.Rest
{
    public class LocationService : ILocationService
    {
        /// <summary>
        /// Each dependency left null is resolved from the Splat service locator, so tests can pass
        /// substitutes while other callers get the registered services.
        /// </summary>
        public LocationService(
            IGroupingUploadService? groupingUploadService = null,
            IEvrinorApi? evrinorApi = null,
            ICapturedGeolocationDtoConverter? capturedGeolocationDtoConverter = null,
            IExceptionService? exceptionService = null)
        {
            _groupingUploadService = groupingUploadService ?? Locator.Current.GetService<IGroupingUploadService>();
            _evrinorApi = evrinorApi ?? Locator.Current.GetService<IEvrinorApi>();
            _capturedGeolocationDtoConverter = capturedGeolocationDtoConverter ?? Locator.Current.GetService<ICapturedGeolocationDtoConverter>();
            _exceptionService = exceptionService ?? Locator.Current.GetService<IExceptionService>();
        }

        /// <summary>
        /// The result contains only locations from groups whose request succeeded, so locations
        /// absent from it were not accepted by the backend.
        /// </summary>
        public IObservable<List<UploadableLocation>> UploadLocations(
            IEnumerable<UploadableLocation> locations,
            System.Threading.CancellationToken cancellationToken = default)
            => _groupingUploadService.Upload(
                locations,
                (routeId, companyId, groupedLocations) => UploadLocations(routeId, companyId, groupedLocations, cancellationToken));

        private IObservable<List<UploadableLocation>> UploadLocations(
            string routeId,
            string companyId,
            IReadOnlyCollection<UploadableLocation> groupedLocations,
            System.Threading.CancellationToken cancellationToken)
        {
            // Only the DeviceLocation of each item is converted and sent, while groupedLocations
            // keeps the original wrappers so the returned list holds the caller's own items.
            List<CapturedGeolocationDto> locationDtos = groupedLocations
                .Select(i => i.DeviceLocation)
                .Select(_capturedGeolocationDtoConverter.FromDeviceLocation)
                .ToList();
            
            return _evrinorApi.SendCourierLocations(
                    routeId,
                    companyId,
                    locationDtos,
                    cancellationToken)
                .Select(_ => groupedLocations.ToList())
                .Catch<List<UploadableLocation>, System.Exception>(
                    e =>
                    {
                        _exceptionService.Handle(e);
                        return Observable.Return(new List<UploadableLocation>());
                    })
                .PublishLast()
                .PermanentConnect();
        }
        
        private readonly IGroupingUploadService _groupingUploadService;
        private readonly IEvrinorApi _evrinorApi;
        private readonly ICapturedGeolocationDtoConverter _capturedGeolocationDtoConverter;
        private readonly IExceptionService _exceptionService;
    }
}
