/*
 * Tags each incoming device location with the current route's company and route id, saves it to
 * storage and then pushes it into a shared subject. The constructor subscribes a pipeline to that
 * subject. The pipeline collects locations into timed batches, uploads each non-empty batch and
 * deletes whatever the upload returns from storage. Retry resubscribes the pipeline after an
 * error, but the subject does not replay, so a failed batch stays only in storage. The same
 * subject feeds the Locations stream for ILocationProvider consumers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using ReactiveUI;
using Courier.Models;
using Courier.Services.Location.Interfaces;
using Courier.Services.Rest.Interfaces;
using Courier.Storage.Interfaces;
using EvriNor.Mobile.Core.Extensions;
using Splat;

namespace Courier.Services.Location
{
    public class LocationProcessor : ILocationProcessor, ILocationProvider
    {
        /// <summary>
        /// Length of each buffer window: locations queued within one 30-second span go up as a
        /// single batch.
        /// </summary>
        private static readonly TimeSpan LocationUploadInterval = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Hot subject shared by ProcessLocation, the upload pipeline and Locations; a subscriber
        /// sees only locations pushed after it subscribes.
        /// </summary>
        private readonly Subject<UploadableLocation> _uploadableLocations = new Subject<UploadableLocation>();
        private readonly ILocationsStorage _locationsStorage;
        private readonly Courier.Services.RouteServices.Interfaces.IDrivingService _drivingService;

        public LocationProcessor(
            ILocationsStorage locationsStorage = null,
            Courier.Services.RouteServices.Interfaces.IDrivingService drivingService = null,
            ILocationService locationService = null)
        {
            _locationsStorage = locationsStorage ?? Locator.Current.GetService<ILocationsStorage>();
            _drivingService = drivingService ?? Locator.Current.GetService<Courier.Services.RouteServices.Interfaces.IDrivingService>();
            // The location service is used only while building the pipeline below, so it is not
            // kept in a field; any missing dependency comes from the Splat locator.
            locationService ??= Locator.Current.GetService<ILocationService>();
            // Only locations carrying both a company and a route id are batched for upload.
            _uploadableLocations
                .Where(location => !string.IsNullOrWhiteSpace(location.CompanyId) && !string.IsNullOrWhiteSpace(location.RouteId))
                .Buffer(LocationUploadInterval, RxApp.TaskpoolScheduler)
                .Where((IList<UploadableLocation> locations) => locations.Any())
                .SelectMany(locations => locationService.UploadLocations(locations))
                .SelectMany(locations => _locationsStorage.Delete(locations))
                .Retry()
                .Subscribe();
        }

        /// <summary>
        /// Exposes each processed device location, skipping nulls, to ILocationProvider consumers.
        /// </summary>
        public IObservable<DeviceLocation> Locations =>
            _uploadableLocations.Select(location => location.DeviceLocation).Where(location => location != null)
                .Cast<DeviceLocation>()
                .AsObservable();

        #region [ILocationProcessor]

        /// <summary>
        /// Returns nothing to the caller; saving and queueing run through the observable chain
        /// started at the end of this method.
        /// </summary>
        public void ProcessLocation(DeviceLocation deviceLocation)
        {
            // Takes only the current route; with no route, the location is neither saved nor
            // uploaded.
            _drivingService.Route
                .Take(1)
                .Where(route => route != null)
                .SelectMany(route =>
                {
                    // Company and route id are read from the route description at the moment this
                    // location arrives, so a later route change does not relabel it.
                    var uploadableLocation = new UploadableLocation(
                        deviceLocation,
                        route.RouteDescription.CompanyId,
                        route.RouteDescription.Id);
                    // The location is saved before it is queued for upload, so storage holds it
                    // until the batch is deleted.
                    return _locationsStorage.Save(uploadableLocation)
                        .Select(_ => uploadableLocation);
                })
                .Do(uploadableLocation => _uploadableLocations.OnNext(uploadableLocation))
                .Select(_ => Unit.Default)
                .PublishLast()
                .PermanentConnect();
        }
        #endregion
    }
}
