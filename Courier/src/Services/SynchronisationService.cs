/*
 * Uploads data cached on the device (arrivals, completed stops with their answers, loose stop
 * answers and recorded locations) and deletes from local storage whatever the server accepted.
 * SynchronizationCommand runs Synchronize, which sets State to Syncing on the main thread and then
 * runs the stop chain and the location chain in parallel on the task pool through ForkJoin. When
 * both finish it sets SyncSucceeded, or SyncFailed on any error. Within the stop chain, arrivals
 * go first, then completed stops, then answers not sent with a stop, and any item left unaccepted
 * raises an exception that fails the whole sync. All uploads share one CancellationTokenSource,
 * which SkipSyncCommand cancels and replaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using Akavache;
using Courier.Exceptions;
using Courier.Models;
using Courier.Models.Util;
using Courier.Services.Interfaces;
using Courier.Services.Rest.Interfaces;
using Courier.Services.StopCompletion.Interfaces;
using Courier.Storage.Interfaces;
using Courier.ViewModels.Interfaces;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using EvriNor.Mobile.Core.Extensions;
using Splat;

namespace Courier.Services {
    public class SynchronisationService : ReactiveObject, ISynchronisationService {
        /// <summary>
        /// Once this much time has passed, SkipSyncCommand can run even if a sync is still in
        /// progress.
        /// </summary>
        private static readonly TimeSpan SyncTimeout = TimeSpan.FromSeconds(15);

        private readonly IMainServiceLocator _mainServiceLocator;
        private readonly ILocationService _locationService;
        private readonly ILocationsStorage _locationsStorage;
        private readonly IArrivalUploadService _arrivalUploadService;
        private readonly ICompletedStopUploadService _completedStopUploadService;
        private readonly IStopAnswersUploadService _stopAnswersUploadService;
        /// <summary>
        /// Each upload method reads .Token when it is called, so uploads started after Cancel get
        /// the replacement source, not the cancelled one.
        /// </summary>
        private CancellationTokenSource _cancellationToken;

        [Reactive]
        public SynchronisationState State { get; private set; }
        
        public ReactiveCommand<Unit, Unit> SynchronizationCommand { get; }
        public ReactiveCommand<Unit, Unit> SkipSyncCommand { get; }

        public SynchronisationService(
            IMainServiceLocator mainServiceLocator = null,
            ILocationsStorage locationsStorage = null,
            ILocationService locationService = null,
            IArrivalUploadService arrivalUploadService = null,
            ICompletedStopUploadService completedStopUploadService = null,
            IStopAnswersUploadService stopAnswersUploadService = null) {
            // Each dependency falls back to Splat's Locator when the caller does not pass it in.
            _mainServiceLocator = mainServiceLocator ?? Locator.Current.GetService<IMainServiceLocator>();
            _locationsStorage = locationsStorage ?? Locator.Current.GetService<ILocationsStorage>();
            _locationService = locationService ?? Locator.Current.GetService<ILocationService>();
            _arrivalUploadService = arrivalUploadService ?? Locator.Current.GetService<IArrivalUploadService>();
            _completedStopUploadService = completedStopUploadService ?? Locator.Current.GetService<ICompletedStopUploadService>();
            _stopAnswersUploadService = stopAnswersUploadService ?? Locator.Current.GetService<IStopAnswersUploadService>();

            _cancellationToken = new CancellationTokenSource();
            
            SynchronizationCommand = ReactiveCommand.CreateFromObservable(Synchronize);
            // The canExecute argument uses Amb, which follows whichever source fires first: State
            // reaching SyncFailed, or the timer counting from subscription. Take(1) then completes
            // the stream, so once enabled the command stays enabled, and nothing enables it before
            // either fires.
            SkipSyncCommand = ReactiveCommand.Create(
                Cancel,
                Observable.Amb(
                                this.WhenAnyValue(x => x.State)
                                    .Where(state => state == SynchronisationState.SyncFailed)
                                    .Select(_ => true),
                                Observable.Timer(SyncTimeout).Select(_ => true)
                            ).Take(1)
                                .ObserveOn(RxApp.MainThreadScheduler)
                );
        }

        /// <summary>
        /// PublishLast().PermanentConnect() starts the work at once rather than waiting for a
        /// subscriber, and replays the final value or error to anyone who subscribes later.
        /// </summary>
        private IObservable<Unit> Synchronize() {
            // State is a reactive property, so it is changed on the main scheduler, and the
            // uploads are then moved to the task pool.
            return Observable.Start(() => {
                        State = SynchronisationState.Syncing;
                        return Unit.Default;
                    }, RxApp.MainThreadScheduler)
                    .ObserveOn(RxApp.TaskpoolScheduler)
                    .SelectMany(_ => ObservableEx.ForkJoin(
                        UploadCompletedStops(), UploadLocations(),
                        (_, __) => Unit.Default))
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Do(_ => State = SynchronisationState.SyncSucceeded)
                    .Catch((System.Exception e) => {
                        // Setting SyncFailed also enables SkipSyncCommand, and rethrowing lets the
                        // command surface the error instead of treating it as success.
                        State = SynchronisationState.SyncFailed;
                        return Observable.Throw<Unit>(e);
                    })
                    .PublishLast()
                    .PermanentConnect();
        }

        /// <summary>
        /// Cancelling signals every upload holding the old token, and the new source keeps the next
        /// sync from starting already cancelled.
        /// </summary>
        private void Cancel() {
            _cancellationToken.Cancel();

            _cancellationToken = new CancellationTokenSource();
        }

        /// <summary>
        /// Waits for the completion resources gate to yield a resource holding the three caching
        /// services, and uses only the first one because of Take(1). It then cleans and sorts each
        /// cache and runs the uploads in order.
        /// </summary>
        private IObservable<Unit> UploadCompletedStops() {
            return _mainServiceLocator.CompletionResourcesGate
                .SelectMany(completionResourcesGate => completionResourcesGate.Wait())
                .SelectMany(resource => {
                    var arrivalsCachingService = resource.ArrivalsCachingService;
                    var stopsCachingService = resource.CompletedStopsCachingService;
                    var answersCachingService = resource.StopAnswersCachingService;

                    // The inner ForkJoin pairs stops with answers, and the outer one adds
                    // arrivals, so no upload begins until all three caches have been read and
                    // purged.
                    return ObservableEx.ForkJoin(
                            ObservableEx.ForkJoin(
                                Observable.Return(stopsCachingService.GetAll())
                                    .SelectMany(stops => {
                                        // Entries already flagged Uploaded are deleted before
                                        // uploading. For example, with stops A (uploaded), B and
                                        // C, A is deleted and only B and C continue, ordered by
                                        // CompletionTimeUtc.
                                        var uploadedStops = stops.Where(stop => stop.Uploaded).ToList();
                                        if (!uploadedStops.Any()) {
                                            return Observable.Return(stops);
                                        }

                                        // The remaining stops are emitted only after Delete
                                        // finishes. Except uses the element type's default
                                        // equality to drop the deleted items.
                                        return stopsCachingService.Delete(uploadedStops)
                                            .Select(_ => stops.Except(uploadedStops));
                                    })
                                    .Select(stops => stops.OrderBy(stop => stop.CompletionTimeUtc).ToList()),
                                Observable.Return(answersCachingService.GetAll())
                                    .SelectMany(stopAnswers => {
                                         var uploadedAnswers = stopAnswers.Where(answers => answers.Uploaded).ToList();
                                         if (!uploadedAnswers.Any()) {
                                             return Observable.Return(stopAnswers);
                                         }
                                         
                                         return answersCachingService.Delete(uploadedAnswers)
                                                                       .Select(_ => stopAnswers.Except(uploadedAnswers));
                                    })
                                    .Select(stopAnswers => stopAnswers.OrderBy(answers => answers.CompletionTimeUtc).ToList()), 
                                (stops, answers) => (stops, answers)),
                                Observable.Return(arrivalsCachingService.GetAll())
                                    .SelectMany(arrivals => {
                                        // Arrivals follow the same purge pattern but are ordered
                                        // by ArrivalTimeUtc.
                                        var uploadedArrivals = arrivals.Where(arrival => arrival.Uploaded).ToList();
                                        if (!uploadedArrivals.Any()) {
                                            return Observable.Return(arrivals);
                                        }

                                        return arrivalsCachingService.Delete(uploadedArrivals)
                                            .Select(_ => arrivals.Except(uploadedArrivals));
                                    })
                                    .Select(arrivals => arrivals.OrderBy(arrival => arrival.ArrivalTimeUtc).ToList()),
                                (stopsAndAnswers, arrivals) => (arrivals, stopsAndAnswers.stops, stopsAndAnswers.answers))
                            .ObserveOn(RxApp.TaskpoolScheduler)
                            .SelectMany(tuple => {
                                // Each step throws when anything is left unaccepted, and
                                // SelectMany does not continue past an error. So a failed arrival
                                // upload skips the stops, and failed stops skip the loose answers.
                                var (arrivals, stops, stopAnswers) = tuple;
                                
                                return UploadArrivals(arrivals, arrivalsCachingService)
                                        .SelectMany(_ => UploadStops(stops, stopAnswers, stopsCachingService, answersCachingService))
                                        .SelectMany(uploadedAnswers => UploadLooseStopAnswers(stopAnswers, uploadedAnswers, answersCachingService));
                            });
                })
                .Take(1)
                .PublishLast().PermanentConnect();
        }

        /// <summary>
        /// An empty list completes at once without calling the service. Otherwise only the accepted
        /// subset is deleted from the cache. For example, if three are sent and two are accepted,
        /// two are deleted and AssignmentCompletionException is thrown for the one left over.
        /// </summary>
        private IObservable<Unit> UploadArrivals(IReadOnlyCollection<Arrival> arrivals, IArrivalsCachingService arrivalsCachingService) {
            if (!arrivals.Any()) {
                return Observable.Return(Unit.Default);
            }
            return _arrivalUploadService.Upload(arrivals, _cancellationToken.Token)
                .SelectMany(uploadedArrivals => arrivalsCachingService.Delete(uploadedArrivals)
                    .SelectMany(_ => arrivals.Except(uploadedArrivals).Any()
                        ? Observable.Throw<Unit>(new AssignmentCompletionException())
                        : Observable.Return(Unit.Default))).PublishLast().PermanentConnect();
        }

        /// <summary>
        /// Returns the answers that went up attached to stops, so UploadLooseStopAnswers can skip
        /// them. An empty stop list returns an empty list without calling the service.
        /// </summary>
        private IObservable<List<StopAnswers>> UploadStops(
            IReadOnlyCollection<CompletedStop> stops, IReadOnlyCollection<StopAnswers> stopAnswers,
            ICompletedStopsCachingService stopsCachingService, IStopAnswersCachingService answersCachingService) {
            if (!stops.Any()) {
                return Observable.Return(new List<StopAnswers>());
            }

            // Each stop is paired with the first answers entry that matches its RouteId, CompanyId
            // and StopId, and whose AssignmentId equals the stop's first assignment id. If none
            // matches, the stop carries null answers. The upload service also receives a callback
            // that writes a stop's answers to the answers cache.
            return _completedStopUploadService.Upload(stops
                    .Select(completedStop => new UploadableStop(completedStop, stopAnswers
                        .FirstOrDefault(answers => answers.RouteId == completedStop.RouteId 
                                && answers.CompanyId == completedStop.CompanyId 
                                && answers.StopId == completedStop.StopId
                                && answers.AssignmentId == completedStop.AssignmentIds.FirstOrDefault())))
                    .ToList(), stop => answersCachingService.Cache(stop.StopAnswers), _cancellationToken.Token
                )
                .SelectMany(uploadedStops => {
                    var stopsToDelete = uploadedStops.Select(uploadedStop => uploadedStop.CompletedStop).ToList();
                    // Stops uploaded without answers are filtered out, so Delete and the returned
                    // list never contain null.
                    var answersToDelete = uploadedStops.Where(uploadedStop => uploadedStop.StopAnswers != null)
                        .Select(uploadedStop => uploadedStop.StopAnswers).ToList();
                    
                    // Both deletions run in parallel. The check afterwards compares the sent
                    // stops, not the answers, against what was accepted.
                    return ObservableEx.ForkJoin(
                            stopsCachingService.Delete(stopsToDelete),
                            answersCachingService.Delete(answersToDelete),
                            (_, __) => Unit.Default)
                        .SelectMany(_ => stops.Except(stopsToDelete).Any()
                            ? Observable.Throw<List<StopAnswers>>(new AssignmentCompletionException())
                            : Observable.Return(answersToDelete));
                }).PublishLast().PermanentConnect();
        }

        private IObservable<Unit> UploadLooseStopAnswers(
            IReadOnlyCollection<StopAnswers> allAnswers, IReadOnlyCollection<StopAnswers> answersUploadedWithStops,
            IStopAnswersCachingService answersCachingService) {
            // Example: if allAnswers is X, Y and Z and X went up with its stop, then Y and Z are
            // sent here. If only Y is accepted, the union X and Y still lacks Z, so
            // AssignmentCompletionException is thrown. When nothing remains, the method completes
            // at once.
            var answersNotYetUploaded = allAnswers.Except(answersUploadedWithStops).ToList();
            return answersNotYetUploaded.Any()
                        ? _stopAnswersUploadService
                                .Upload(answersNotYetUploaded, answersCachingService.Cache, _cancellationToken.Token)
                                .SelectMany(uploadedLooseAnswers => answersCachingService.Delete(uploadedLooseAnswers)
                                    .Select(_ => answersUploadedWithStops.Concat(uploadedLooseAnswers).ToList()))
                                .SelectMany(uploadedAnswers => allAnswers.Except(uploadedAnswers).Any()
                                    ? Observable.Throw<Unit>(new AssignmentCompletionException())
                                    : Observable.Return(Unit.Default)).PublishLast().PermanentConnect()
                        : Observable.Return(Unit.Default);
        }

        /// <summary>
        /// Reads all stored locations and copies them into a list on the task pool. It uploads
        /// them, deletes the accepted ones, and throws LocationUploadException if any were not
        /// accepted. An empty store completes without calling the service.
        /// </summary>
        private IObservable<Unit> UploadLocations() {
            return _locationsStorage
                .GetAll().ObserveOn(RxApp.TaskpoolScheduler)
                .Select(locations => locations.ToList())
                .SelectMany(locations => {
                    if (!locations.Any()) {
                        return Observable.Return(Unit.Default);
                    }
                    
                    return _locationService.UploadLocations(locations, _cancellationToken.Token)
                        .SelectMany(uploadedLocations => _locationsStorage.Delete(uploadedLocations)
                            .Select(_ => uploadedLocations))
                        .SelectMany(uploadedLocations => locations.Except(uploadedLocations).Any()
                            ? Observable.Throw<Unit>(new LocationUploadException()) 
                            : Observable.Return(Unit.Default));
                }).PublishLast().PermanentConnect();
        }
    }
}
