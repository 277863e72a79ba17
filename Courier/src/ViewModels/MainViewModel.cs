/*
 * Builds, once per instance, the resources needed to complete stops, builds the upload manager
 * that works on them, and picks the first screen to open. The constructor takes any dependency not
 * passed in from the Splat locator and registers the instance as IMainServiceLocator. It then
 * joins three caching services into one completion resources gate and derives the upload manager
 * from that gate on the task pool. Init waits for the gate and then checks the cached route and
 * the stored stops and answers. Upload-manager activation and Dispose share a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Courier.Factory.Service.Interfaces;
using Courier.Factory.ViewModel.Interfaces;
using Courier.Models;
using Courier.Models.Navigation;
using Courier.Models.Navigation.Interfaces;
using Courier.Services.Auth.Interfaces;
using Courier.Services.Interfaces;
using Courier.Services.RouteServices.Interfaces;
using Courier.Services.StopCompletion;
using Courier.Services.StopCompletion.Interfaces;
using Courier.Storage.Interfaces;
using Courier.ViewModels.Initializers.Interfaces;
using Courier.ViewModels.Interfaces;
using ReactiveUI;
using EvriNor.Mobile.Core.Extensions;
using EvriNor.Mobile.Core.Models;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using Splat;

namespace Courier.ViewModels
{
    public class MainViewModel : BaseViewModel, ILogoutPageViewModel, IMainServiceLocator
    {
        private readonly IViewModelsFactory _viewModelsFactory;
        private readonly IDrivingService _drivingService;
        private readonly ICompletedStopsStorage _stopsStorage;
        private readonly IStopAnswersStorage _answersStorage;
        private IUploadManager _uploadManager;
        private bool _isDisposed;
        /// <summary>
        /// Guards _isDisposed, so the activation step in the upload-manager pipeline and Dispose
        /// never interleave.
        /// </summary>
        private readonly object _mutex = new object();

        public MainViewModel(
            ILogoutPageViewModelInitializer initializer = null,
            IDrivingService drivingService = null,
            ICompletedStopsStorage stopsStorage = null,
            IStopAnswersStorage answersStorage = null,
            IViewModelsFactory viewModelsFactory = null,
            ICompletedStopsCachingServiceFactory stopsCachingServiceFactory = null,
            IStopAnswersCachingServiceFactory answersCachingServiceFactory = null,
            IArrivalsCachingServiceFactory arrivalsCachingServiceFactory = null,
            IUploadManagerFactory uploadManagerFactory = null
        )
        {
            Interaction = new Interaction<Alert, bool>(RxApp.MainThreadScheduler);
            // Resolving IMainServiceLocator now returns this instance, until another registration
            // for it follows.
            Locator.CurrentMutable.Register<IMainServiceLocator>(() => this);

            initializer ??= Locator.Current.GetService<ILogoutPageViewModelInitializer>();
            stopsCachingServiceFactory ??= Locator.Current.GetService<ICompletedStopsCachingServiceFactory>();
            answersCachingServiceFactory ??= Locator.Current.GetService<IStopAnswersCachingServiceFactory>();
            arrivalsCachingServiceFactory ??= Locator.Current.GetService<IArrivalsCachingServiceFactory>();
            uploadManagerFactory ??= Locator.Current.GetService<IUploadManagerFactory>();
            
            _viewModelsFactory = viewModelsFactory ?? Locator.Current.GetService<IViewModelsFactory>();
            _drivingService = drivingService ?? Locator.Current.GetService<IDrivingService>();
            _stopsStorage = stopsStorage ?? Locator.Current.GetService<ICompletedStopsStorage>();
            _answersStorage = answersStorage ?? Locator.Current.GetService<IStopAnswersStorage>();
            
            // Answers and arrivals are paired first, then joined with the completed-stops service,
            // so the gate is built only after all three factories have produced their services.
            // PublishLast keeps that single gate for every later subscriber, so Init and
            // UploadManager work on the same instance rather than each creating new caching
            // services.
            CompletionResourcesGate = stopsCachingServiceFactory.Create().ForkJoin(
                answersCachingServiceFactory.Create().ForkJoin(
                    arrivalsCachingServiceFactory.Create(), 
                    (answersCachingService, arrivalsCachingService) => (answersCachingService, arrivalsCachingService)),
                    (stopsCachingService, answersAndArrivals) => new CompletionResourcesGate(
                        answersAndArrivals.Item2,
                        stopsCachingService,
                        answersAndArrivals.Item1
                    ))
                .PublishLast()
                .PermanentConnect();
            // Created on the task pool once the gate is ready, and cached by PublishLast like the
            // gate, so every subscriber receives the same manager.
            UploadManager = CompletionResourcesGate
                .ObserveOn(RxApp.TaskpoolScheduler)
                .Select(resources =>
                {
                    var manager = uploadManagerFactory.Create(resources);
                    // If Dispose already ran, the manager is still created and returned but is not
                    // activated.
                    lock (_mutex)
                    {
                        if (!_isDisposed)
                        {
                            manager.Activate();
                        }
                    }
                    return manager;
                })
                .Do(uploadManager => _uploadManager = uploadManager)
                .PublishLast()
                .PermanentConnect();
            // Runs after every field and both observables are assigned, so the initializer
            // receives a fully built instance.
            initializer.Init(this);
        }

        /// <summary>
        /// Init calls this without a null check, so it must be set before the route lookup in Init
        /// runs.
        /// </summary>
        public ILoggingService LoggingService { get; set; }

        public IExceptionService ExceptionService { get; set; }
        
        public ILogoutService LogoutService { get; set; }

        public Interaction<Alert, bool> Interaction { get; }
        
        public IObservable<ICompletionResourcesGate> CompletionResourcesGate { get; }
        
        public IObservable<IUploadManager> UploadManager { get; }

        /// <summary>
        /// Each call builds a new pipeline that emits one navigation target. A cached route leads
        /// to route preparation. With no route, any stored completed stops or answers lead to
        /// synchronisation, and none lead to the available routes list.
        /// </summary>
        public IObservable<INavigationArgs> Init()
        {
            return CompletionResourcesGate
                .ObserveOn(RxApp.TaskpoolScheduler)
                .SelectMany(resources => _drivingService.Route
                        .Take(1)
                        .Select(route => route?.RouteDescription)
                        .Do(description =>
                        {
                            if (description != null)
                            {
                                LoggingService.Information("Route {routeId} found in cache", description.Id);
                            }
                        })
                        .SelectMany<RouteDescription, INavigationArgs>(description =>
                        {
                            if (description == null)
                            {
                                // Both storages are read side by side, and each result is turned
                                // into a list so it can be counted and tested more than once.
                                return _stopsStorage.GetAll()
                                    .Select(stops => stops.ToList())
                                    .ForkJoin(
                                        _answersStorage.GetAll()
                                            .Select(answers => answers.ToList()),
                                        (stops, answers) => (stops, answers))
                                    .Select<(List<CompletedStop> stops, List<StopAnswers> answers), INavigationArgs>(tuple =>
                                    {
                                        var (stops, answers) = tuple;
                                        // For example, 0 stops and 0 answers open available
                                        // routes. 3 stops and 0 answers log "3 stop(s)" and open
                                        // synchronisation, and so do 0 stops with any answers.
                                        if (!stops.Any() && !answers.Any())
                                        {
                                            return new AvailableRoutesArgs();
                                        }

                                        LoggingService.Information("{amount} stop(s) found in cache", stops.Count);
                                        return new SynchronisationArgs(
                                            new Models.Synchronisation.AvailableRoutesSyncParams());
                                    });
                            }

                            return Observable.Return(new RoutePreparationArgs(description));
                        })
                )
                .PublishLast()
                .PermanentConnect();
        }
        
        public AvailableRoutesViewModel CreateAvailableRoutesViewModel()
        {
            return _viewModelsFactory.CreateAvailableRoutesViewModel();
        }
        
        public void Dispose()
        {
            // Setting the flag under the lock stops any manager created afterwards from being
            // activated. A manager already stored is deactivated here; if none is stored yet,
            // nothing is deactivated.
            lock (_mutex)
            {
                _isDisposed = true;
                _uploadManager?.Deactivate();
            }
        }
    }
}
