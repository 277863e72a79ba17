/*
 * Supplies today's available routes across all companies, serving a cached list and refreshing it
 * from the backend. FetchAndUpdateRoutes reads the local blob cache under one key and uses
 * GetAvailableRoutes as the fetch function. The fetch flattens each company's tours into route
 * descriptions tagged with that company's code. A forbidden response clears the cached entry and
 * surfaces as a PermissionsException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reactive;
using System.Reactive.Linq;
using Akavache;
using Courier.Converters.Dto.Interfaces;
using Courier.Dto;
using Courier.Exceptions;
using Courier.Models;
using Courier.Services.Rest.Interfaces;
using Refit;
using EvriNor.Mobile.Core.Extensions;
using Splat;

namespace Courier.Services.Rest
{
    public class AvailableRoutesService : IAvailableRoutesService
    {
        public AvailableRoutesService(
            IEvrinorApi? evrinorApi = null,
            IBlobCache? blobCache = null,
            IAvailableRouteDtoConverter? availableRouteDtoConverter = null)
        {
            _evrinorApi = evrinorApi ?? Locator.Current.GetService<IEvrinorApi>();
            _blobCache = blobCache ?? BlobCache.LocalMachine;
            _availableRouteDtoConverter = availableRouteDtoConverter ?? Locator.Current.GetService<IAvailableRouteDtoConverter>();
        }

        /// <summary>
        /// GetAndFetchLatest can emit twice, first the cached list and then the fetched one, and a
        /// null from either becomes an empty list. The expiration is computed at call time, so a
        /// call at 10:00 stores an entry that expires at 11:00.
        /// </summary>
        public IObservable<List<RouteDescription>> FetchAndUpdateRoutes(System.Threading.CancellationToken cancellationToken = default)
            => _blobCache.GetAndFetchLatest(
                    AvailableRoutesKey,
                    () => GetAvailableRoutes(cancellationToken),
                    expiration: System.DateTimeOffset.Now.Add(ExpirationTime))
                .Select(list => list ?? new List<RouteDescription>());

        private IObservable<List<RouteDescription>> GetAvailableRoutes(System.Threading.CancellationToken cancellationToken = default)
        {
            // The local date is formatted with the invariant culture so its digits and separators
            // do not follow the device locale; the same day is passed for both date arguments.
            string dayParamFormatted = System.DateTimeOffset.Now.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

            return _evrinorApi.GetAvailableRoutes(
                    dayParamFormatted,
                    dayParamFormatted,
                    cancellationToken)
                .Select(availableCompanyDtos => availableCompanyDtos.SelectMany(
                    availableCompanyDto => availableCompanyDto.Tours.Select(
                        availableRouteDto => _availableRouteDtoConverter.ToRouteDescription(
                            availableCompanyDto.CompanyContext.CompanyCode,
                            availableRouteDto))))
                .Select(routeDescriptions => routeDescriptions.ToList())
                .Catch<List<RouteDescription>, ApiException>(e => e.StatusCode != HttpStatusCode.Forbidden
                    ? Observable.Throw<List<RouteDescription>>(e)
                    : _blobCache.InvalidateObject<List<RouteDescription>>(AvailableRoutesKey)
                        .SelectMany((Unit _) => Observable.Throw<List<RouteDescription>>(new PermissionsException())))
                .PublishLast()
                .PermanentConnect();
        }
        
        private static readonly TimeSpan ExpirationTime = TimeSpan.FromHours(1);
        private const string AvailableRoutesKey = "AvailableRoutes";
        
        private readonly IEvrinorApi _evrinorApi;
        private readonly IBlobCache _blobCache;
        private readonly IAvailableRouteDtoConverter _availableRouteDtoConverter;
    }
}
