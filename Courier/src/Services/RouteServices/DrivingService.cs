/*
 * Holds the one route the courier is currently driving, keeps it in route storage, and switches
 * native location tracking on or off with it. The storage's stored route and every later change
 * are pushed into a one-value replay subject that Route exposes, and a subscription on Route
 * starts or stops tracking. StartDriving, StopDriving and UpdateRoute each hold a one-slot
 * semaphore while they read the current route and act on it, then release it when the chain ends,
 * whether by completion or error. Save is used inside those guarded chains to persist a route and
 * publish it.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading;
using Courier.Exceptions;
using Courier.Models;
using Courier.Models.Survey.Answer;
using Courier.Services.Location.Interfaces;
using Courier.Services.RouteServices.Interfaces;
using Courier.Services.Rest.Interfaces;
using Courier.Storage.Interfaces;
using EvriNor.Mobile.Core.Extensions;
using ReactiveUI;
using Splat;

namespace Courier.Services.RouteServices
{
    public class DrivingService : IDrivingService
    {
        private readonly IRouteStorage _routeStorage;
        private readonly INativeLocationManager _nativeLocationManager;
        private readonly IRouteStarterService _routeStarterService;
        private readonly IRouteFetchStorage _routeFetchStorage;

        /// <summary>
        /// Single-slot lock shared by StartDriving, StopDriving and UpdateRoute. Each method calls
        /// WaitAsync as soon as it is invoked, so calls queue in turn, and Finally releases the
        /// slot when the chain completes or fails.
        /// </summary>
        private readonly SemaphoreSlim _mutex = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Replays only the latest route to new subscribers. That lets Route.Take(1) in the public
        /// methods read the current route. A null value means no route is being driven.
        /// </summary>
        private readonly ISubject<Route> _route = new ReplaySubject<Route>(1);

        public DrivingService(IRouteStorage? routeStorage = null, INativeLocationManager? nativeLocationManager = null,
            IRouteStarterService? routeStarterService = null, IRouteFetchStorage? routeFetchStorage = null)
        {
            _routeStorage = routeStorage ?? Locator.Current.GetService<IRouteStorage>();
            _nativeLocationManager = nativeLocationManager ?? Locator.Current.GetService<INativeLocationManager>();
            _routeStarterService = routeStarterService ?? Locator.Current.GetService<IRouteStarterService>();
            _routeFetchStorage = routeFetchStorage ?? Locator.Current.GetService<IRouteFetchStorage>();
            // Seeds the subject with whatever route storage returns, so a route saved earlier is
            // treated as still being driven.
            _routeStorage.Get()
                .Do(route => _route.OnNext(route))
                .Subscribe();

            Route = _route.AsObservable();
            // Every emission, including a repeated non-null route from Save, calls one of the two
            // tracking methods. The work runs on the task pool scheduler rather than on the
            // caller's thread.
            Route.Select(route => route != null)
                .ObserveOn(RxApp.TaskpoolScheduler)
                .Do(isDriving =>
                {
                    if(isDriving) _nativeLocationManager.StartTrackingLocations();
                    else _nativeLocationManager.StopTrackingLocations();
                })
                .Subscribe();
        }

        public IObservable<Route?> Route { get; }

        /// <summary>
        /// Three cases for the current route. If another route is current, the call fails with
        /// RouteInProgressException; for example, current id "A" with company "1" and a requested
        /// id "A" with company "2" differ by company, so it throws. If the same route is current,
        /// nothing happens. If there is no route, the last known location is sent to StartRoute,
        /// using an empty string when there is no survey start location, and then the route is
        /// saved. PublishLast shares one run and hands its last value to each subscriber.
        /// </summary>
        public IObservable<Unit> StartDriving(Route route, string? surveyId,
            IReadOnlyCollection<Answer>? answers) =>
            _mutex.WaitAsync()
                .ToObservable()
                .SelectMany(_ => Route.Take(1))
                .SelectMany(currentRoute =>
                {
                    var routeId = route.RouteDescription.Id;
                    var companyId = route.RouteDescription.CompanyId;
                    
                    return currentRoute switch
                    {
                        { } when currentRoute.RouteDescription.Id != routeId ||
                                 currentRoute.RouteDescription.CompanyId != companyId =>
                            Observable.Throw<Unit>(new RouteInProgressException("Another route is already in progress",
                                currentRoute.RouteDescription)),
                        { } => Observable.Return(Unit.Default),
                        _ => _nativeLocationManager.GetLastKnownLocation()
                            .SelectMany(
                                location => _routeStarterService.StartRoute(routeId, companyId,
                                    route.SurveyStartLocation?.Id ?? string.Empty, location, surveyId, answers))
                            .SelectMany(_ => Save(route))
                    };
                })
                .Finally(() => _mutex.Release())
                .PublishLast()
                .PermanentConnect();

        /// <summary>
        /// Does nothing when no route is current. Otherwise it reports the stop with the last known
        /// location, unless communicate is false. It then deletes the stored route and the fetch
        /// data for that route's id and company. Only after both deletions does it emit null, which
        /// turns tracking off.
        /// </summary>
        public IObservable<Unit> StopDriving(bool communicate = true) =>
            _mutex.WaitAsync()
                .ToObservable()
                .SelectMany(_ => Route.Take(1))
                .SelectMany(route =>
                    route switch
                    {
                        null => Observable.Return(Unit.Default),
                        _ => _nativeLocationManager.GetLastKnownLocation()
                            .SelectMany(
                                location => communicate
                                    ? _routeStarterService.StopRoute(route.RouteDescription.Id,
                                        route.RouteDescription.CompanyId, location)
                                    : Observable.Return(Unit.Default)
                            )
                            .SelectMany(_ => _routeStorage.Delete())
                            .SelectMany(_ => _routeFetchStorage.Delete(route.RouteDescription.Id, route.RouteDescription.CompanyId))
                            .Do(_ => _route.OnNext(default!))
                    }
                )
                .Finally(() => _mutex.Release())
                .PublishLast()
                .PermanentConnect();

        /// <summary>
        /// Saves the new route only if its id and company match the current route. If no route is
        /// being driven, or a different one is, the call completes without changes.
        /// </summary>
        public IObservable<Unit> UpdateRoute(Route route) =>
            _mutex.WaitAsync()
                .ToObservable()
                .SelectMany(_ => Route)
                .Take(1)
                .SelectMany(currentRoute =>
                    currentRoute switch
                    {
                        { } when currentRoute.RouteDescription.Id == route.RouteDescription.Id 
                                 && currentRoute.RouteDescription.CompanyId == route.RouteDescription.CompanyId => Save(route),
                        _ => Observable.Return(Unit.Default)
                    })
                .Finally(() => _mutex.Release())
                .PublishLast()
                .PermanentConnect();

        /// <summary>
        /// Persists first and publishes afterwards, so Route subscribers see the new route only
        /// once storage has accepted it.
        /// </summary>
        private IObservable<Unit> Save(Route route) =>
            _routeStorage.Save(route)
                .Do(_ => _route.OnNext(route))
                .PublishLast()
                .PermanentConnect();
    }
}
