/*
 * Builds one observable of a route for a given route and company. It first emits the stored copy,
 * if one exists, and then live updates from server-sent events. Each live DTO is converted to a
 * Route and saved to storage before it is emitted, so storage follows the latest server state.
 * Errors from the event stream are reported, rethrown and passed to RetryWithBackOffOrWhen, which
 * is given 30 seconds and a signal that network access is no longer None. Publish and RefCount
 * make subscribers share one pipeline, and the events service is disposed through Using when that
 * pipeline is torn down.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Courier.Converters.Dto.Interfaces;
using Courier.Dto;
using Courier.Extensions;
using Courier.Factory.Service.Interfaces;
using Courier.Models;
using Courier.Services.Interfaces;
using Courier.Services.Rest.Interfaces;
using Courier.Services.RouteServices.Interfaces;
using Courier.ViewModels.Interfaces;
using Courier.Storage.Interfaces;
using Splat;

namespace Courier.Services.RouteServices
{
    public class RoutesReceiver : IRoutesReceiver
    {
        public IObservable<Route> Route { get; }

        /// <summary>
        /// A live route is emitted only after Save emits. A failing Save ends the Route stream,
        /// because the retry sits upstream of the SelectMany and does not cover it.
        /// </summary>
        public RoutesReceiver(string routeId,
            string companyId,
            IServerSentEventsServiceFactory serverSentEventsServiceFactory = null,
            ITourWorkloadDtoConverter tourWorkloadDtoConverter = null,
            IRouteFetchStorage routeFetchStorage = null,
            IConnectivityService connectivityService = null,
            IMainServiceLocator mainServiceLocator = null)
        {
            // Dependencies that were not passed in come from the Splat locator. They stay local
            // variables captured by the stream's lambdas and are not stored as fields.
            serverSentEventsServiceFactory = serverSentEventsServiceFactory ?? Locator.Current.GetService<IServerSentEventsServiceFactory>();
            tourWorkloadDtoConverter = tourWorkloadDtoConverter ?? Locator.Current.GetService<ITourWorkloadDtoConverter>();
            routeFetchStorage = routeFetchStorage ?? Locator.Current.GetService<IRouteFetchStorage>();
            connectivityService = connectivityService ?? Locator.Current.GetService<IConnectivityService>();
            mainServiceLocator ??= Locator.Current.GetService<IMainServiceLocator>();

            // The stored route is emitted first, then live server events. Storage must complete,
            // otherwise the stream is never subscribed.
            Route = routeFetchStorage.Get(routeId, companyId)
                .Where(route => route != null)
                .Concat(
                    Observable.Using(() => serverSentEventsServiceFactory.Create(),
                        serverSentEventsService => 
                            serverSentEventsService.GetRouteDetailsStream(routeId, companyId)
                            .Catch<TourWorkloadDto, System.Exception>(e =>
                            {
                                // Every failure is reported before the rethrow, so each retry
                                // attempt is reported once.
                                mainServiceLocator
                                    .ExceptionService
                                    ?.Handle(e);

                                // The error is rethrown so the retry operator below can see it.
                                // Swallowing it instead would complete the live stream and end
                                // Route.
                                return Observable.Throw<TourWorkloadDto>(e);
                            })
                            .RetryWithBackOffOrWhen(TimeSpan.FromSeconds(30), connectivityService.NetworkAccessChanged.Where(networkAccess =>
                                networkAccess != Xamarin.Essentials.NetworkAccess.None))
                            .Select(dto => tourWorkloadDtoConverter.ToRoute(companyId, dto))
                            .SelectMany(route =>
                                routeFetchStorage.Save(route)
                                    .Select(_ => route)))
                        .Publish()
                        .RefCount());
        }
    }
}
