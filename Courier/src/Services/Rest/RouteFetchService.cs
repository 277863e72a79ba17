/*
 * Downloads one route's details, converts them to a Route for the given company, and stores that
 * Route locally before handing it to the caller.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Courier.Converters.Dto.Interfaces;
using Courier.Models;
using Courier.Services.Rest.Interfaces;
using Courier.Storage.Interfaces;
using Splat;

namespace Courier.Services.Rest {
    public class RouteFetchService : IRouteFetchService
    {
        public RouteFetchService(
            IEvrinorApi? evrinorApi = null, 
            IRouteFetchStorage? routeFetchStorage = null,
            ITourWorkloadDtoConverter? tourWorkloadDtoConverter = null)
        {
            _evrinorApi = evrinorApi ?? Locator.Current.GetService<IEvrinorApi>();
            _routeFetchStorage = routeFetchStorage ?? Locator.Current.GetService<IRouteFetchStorage>();
            _tourWorkloadDtoConverter = tourWorkloadDtoConverter ?? Locator.Current.GetService<ITourWorkloadDtoConverter>();
        }

        /// <summary>
        /// The route is emitted only after the storage Save emits, and the value Save produces is
        /// discarded. If Save fails, its error reaches the caller. If Save emits nothing, no route
        /// is emitted.
        /// </summary>
        public IObservable<Route> FetchRoute(string id, string companyId, System.Threading.CancellationToken cancellationToken = default)
        {
            return GetRouteDetails(id, companyId, cancellationToken)
                .SelectMany(route => _routeFetchStorage.Save(route)
                    .Select(_ => route));
        }

        private IObservable<Route> GetRouteDetails(string id, string companyId, System.Threading.CancellationToken cancellationToken = default)
        {
            // The caller's companyId is passed to the converter next to the response DTO, so the
            // resulting Route carries the company the request was made for.
            return _evrinorApi.GetRouteDetails(id, companyId, cancellationToken)
                .Select(tourAssignmentsDto => _tourWorkloadDtoConverter.ToRoute(companyId, tourAssignmentsDto));
        }

        private readonly IEvrinorApi _evrinorApi;
        private readonly IRouteFetchStorage _routeFetchStorage;
        private readonly ITourWorkloadDtoConverter _tourWorkloadDtoConverter;
    }
}
