/*
 * Gives the screens for one route, fixed by a route id and company id, their view of that route
 * and their actions on it. A route provider from the factory supplies the route data, and the
 * shared driving service decides whether this route is the one being driven. The stop actions read
 * the last known location, claim completion resources through the main service locator's gate, and
 * write arrivals, answers and completed stops to the caching services those resources carry. Each
 * action yields a shared observable whose single result is the first caching result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using Courier.Factory.Service.Interfaces;
using Courier.Models;
using Courier.Models.Survey.Answer;
using Courier.Services.Location.Interfaces;
using Courier.Services.RouteServices.Interfaces;
using Courier.Services.StopCompletion.Interfaces;
using Courier.ViewModels.Interfaces;
using EvriNor.Mobile.Core.Extensions;
using Splat;

namespace Courier.Services.RouteServices
{
    public class RouteManager : IRouteManager
    {
        private readonly IRouteProvider _routeProvider;
        private readonly INativeLocationManager _nativeLocationManager;
        private readonly IDrivingService _drivingService;
        private readonly ILocationProcessor _locationProcessor;
        private readonly IMainServiceLocator _mainServiceLocator;

        /// <summary>
        /// Starts as null and keeps the latest non-null route that passed through Route.
        /// StartDriving reads its Value synchronously, so it stays null until something has
        /// subscribed to Route and the provider has emitted.
        /// </summary>
        private readonly BehaviorSubject<Route?> _route = new BehaviorSubject<Route?>(null);

        public RouteManager(string routeId, string companyId,
            ILocationProcessor? locationProcessor = null, IDrivingService? drivingService = null,
            IRouteProviderFactory? routeProviderFactory = null, INativeLocationManager? nativeLocationManager = null,
            IMainServiceLocator? mainServiceLocator = null)
        {
            RouteId = routeId;
            CompanyId = companyId;
            routeProviderFactory ??= Locator.Current.GetService<IRouteProviderFactory>();
            _nativeLocationManager = nativeLocationManager ?? Locator.Current.GetService<INativeLocationManager>();
            _mainServiceLocator = mainServiceLocator ?? Locator.Current.GetService<IMainServiceLocator>();
            _locationProcessor = locationProcessor ?? Locator.Current.GetService<ILocationProcessor>();
            _drivingService = drivingService ?? Locator.Current.GetService<IDrivingService>();
            _routeProvider = routeProviderFactory.Create(routeId, companyId);
            
            // Null routes are dropped before they reach the subject. RefCount connects to the
            // provider while at least one subscriber is attached and disconnects after the last
            // one leaves.
            Route = _routeProvider.Route
                .Where(route => route != null)
                .Multicast(_route)
                .RefCount();
        }
        
        public string RouteId { get; }
        public string CompanyId { get; }
        public IObservable<Route?> Route { get; }
        /// <summary>
        /// True only while the driving service's current route has this manager's id and company.
        /// If a different route or no route is being driven, it is false.
        /// </summary>
        public IObservable<bool> IsDriving => _drivingService.Route
            .Select(currentRoute => currentRoute != null
                                    && currentRoute.RouteDescription.Id == RouteId
                                    && currentRoute.RouteDescription.CompanyId == CompanyId);

        public IObservable<DeviceLocation> Locations => _locationProcessor.Locations;

        public IObservable<Unit> RequestRoute() => _routeProvider.RequestRoute();
        
        /// <summary>
        /// If no route has been received yet, this completes without calling the driving service,
        /// so nothing starts.
        /// </summary>
        public IObservable<Unit> StartDriving(string? surveyId, IReadOnlyCollection<Answer>? answers) =>
            _route.Value == null
                ? Observable.Return(Unit.Default)
                : _drivingService.StartDriving(_route.Value, surveyId, answers);

        /// <summary>
        /// The location is read before resources are claimed, so the arrival is cached with the
        /// position at the time of the call. Take(1) stops after the first cache result, so later
        /// emissions from the gate do not cache the arrival again.
        /// </summary>
        public IObservable<Unit> Arrive(string stopId, List<string> assignmentIds,
            CancellationToken cancellationToken = default(CancellationToken)) =>
            _nativeLocationManager
                .GetLastKnownLocation()
                .SelectMany(location =>
                    ClaimResources(cancellationToken)
                        .SelectMany(resources =>
                            resources.ArrivalsCachingService.Cache(RouteId, CompanyId, stopId, assignmentIds,
                                location))
                        .Take(1)
                ).PublishLast().PermanentConnect();

        /// <summary>
        /// Removes the cached arrival for the stop. No location is needed, so it claims resources
        /// straight away.
        /// </summary>
        public IObservable<Unit> BackToDriving(string stopId,
            CancellationToken cancellationToken = default(CancellationToken)) =>
            ClaimResources(cancellationToken)
                .SelectMany(resources => resources.ArrivalsCachingService.Delete(RouteId, CompanyId, stopId))
                .Take(1)
                .PublishLast().PermanentConnect();

        public IObservable<Unit> CompleteAssignment(string stopId, string assignmentId, string? surveyId,
            IReadOnlyCollection<Answer>? answers,
            CancellationToken cancellationToken = default(CancellationToken)) =>
            _nativeLocationManager
                .GetLastKnownLocation()
                .SelectMany(location =>
                    ClaimResources(cancellationToken)
                        .SelectMany(resources =>
                        {
                            // Answers are cached only when both the survey id and the answers are
                            // present. Either way the same resources and location then go on to
                            // cache the completed stop, so a completion is recorded after any
                            // answers.
                            if (surveyId is null || answers is null) return Observable.Return(resources);
                            return resources.StopAnswersCachingService
                                .Cache(RouteId, CompanyId, stopId, assignmentId, surveyId, answers, location)
                                .Select(_ => resources);
                        })
                        .SelectMany(resources => resources.CompletedStopsCachingService
                            .CacheCompletedStop(RouteId, CompanyId, stopId, assignmentId, location))
                        .Take(1)
                ).PublishLast().PermanentConnect();

        /// <summary>
        /// Caches a completion for several assignments of one stop at once with a single location,
        /// without caching any survey answers.
        /// </summary>
        public IObservable<Unit> CompleteAssignments(string stopId, IReadOnlyCollection<string> assignmentIds,
            CancellationToken cancellationToken = default(CancellationToken)) =>
            _nativeLocationManager
                .GetLastKnownLocation()
                .SelectMany(location =>
                    ClaimResources(cancellationToken)
                        .SelectMany(resources => resources.CompletedStopsCachingService
                            .CacheCompletedStop(RouteId, CompanyId, stopId, assignmentIds, location))
                        .Take(1)
                ).PublishLast().PermanentConnect();

        /// <summary>
        /// Writes the new answers through the same answer cache that CompleteAssignment uses,
        /// without marking anything completed.
        /// </summary>
        public IObservable<Unit> ChangeAnswers(string stopId, string assignmentId, string surveyId,
            IReadOnlyCollection<Answer> newAnswers,
            CancellationToken cancellationToken = default(CancellationToken)) =>
            _nativeLocationManager
                .GetLastKnownLocation()
                .SelectMany(location =>
                    ClaimResources(cancellationToken)
                        .SelectMany(resources => resources.StopAnswersCachingService.Cache(RouteId, CompanyId, stopId,
                            assignmentId, surveyId, newAnswers, location))
                        .Take(1)
                ).PublishLast().PermanentConnect();

        /// <summary>
        /// For each value the gate emits, calls its Wait with the caller's token and passes on the
        /// resources that result. The callers' Take(1) limits each action to the first of these.
        /// </summary>
        private IObservable<CompletionResources> ClaimResources(CancellationToken cancellationToken = default) =>
            _mainServiceLocator.CompletionResourcesGate
                .SelectMany(resources => resources.Wait(cancellationToken));
    }
}
