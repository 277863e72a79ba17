/*
 * Runs the details screen for one item of a route, either a stop or a pause. Each route the route
 * manager emits becomes item parameters, and from those the screen offers arrive, complete,
 * change-survey, navigate, sync and preparation commands and keeps the map's stop marker and
 * current-location layers up to date. Parameters, Completed, Arrived and IsDriving are shared
 * reactive state: SetParameters fills them from each route, the commands set Completed and Arrived
 * locally, and every command's can-execute is derived from them. Arrive and complete both go
 * through ValidateArrivalAndCompletion, which asks the user to confirm an out-of-order, far-away
 * or early action. Stored survey answers for this item are applied on activation, and Init reports
 * whether an arrival screen should open on top.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Courier.Comparer.Equality;
using Courier.Converters.Interfaces;
using Courier.Exceptions;
using Courier.Extensions.Reactive;
using Courier.Extensions.Serilog;
using Courier.Factory.Interfaces;
using Courier.Factory.Service.Interfaces;
using Courier.Factory.ViewModel.Interfaces;
using Courier.Models;
using Courier.Models.Fields;
using Courier.Models.Location;
using Courier.Models.Navigation;
using Courier.Models.Navigation.Interfaces;
using Courier.Models.Survey;
using Courier.Models.Survey.Answer;
using Courier.Models.Synchronisation;
using Courier.Models.Util;
using Courier.Resources;
using Courier.Services.Auth.Interfaces;
using Courier.Services.Interfaces;
using Courier.Services.Location.Interfaces;
using Courier.Services.Map;
using Courier.Services.Map.Interfaces;
using Courier.Services.RouteServices.Interfaces;
using Courier.Services.StopCompletion;
using Courier.Services.StopCompletion.Interfaces;
using Courier.Storage.Interfaces;
using Courier.ViewModels.Initializers.Interfaces;
using Courier.ViewModels.Interfaces;
using Courier.ViewModels.RouteItemDetails.Interfaces;
using ReactiveUI;
using EvriNor.Mobile.Core.Extensions;
using EvriNor.Mobile.Core.Models;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using EvriNor.Mobile.Core.ViewModels.Interfaces;
using EvriNor.Mobile.Core.ViewModels.Util;
using Splat;
using IPageViewModel = EvriNor.Mobile.Core.ViewModels.Interfaces.IPageViewModel;

namespace Courier.ViewModels.RouteItemDetails
{
    /// <summary>
    /// ExceptionService and LoggingService are first read straight after
    /// pageViewModelInitializer.Init(this), and no code in this class assigns them.
    /// </summary>
    public class RouteItemDetailsViewModel : BaseViewModel, ILogoutPageViewModel
    {
        /// <summary>
        /// Id attached to every point pushed to the current-location map layer.
        /// </summary>
        private const string CurrentLocationId = "CurrentLocationId";

        /// <summary>
        /// An arrive or complete action within this many meters of the item's coordinates needs no
        /// distance prompt. For example, a last known fix 150 m away passes, and one 250 m away
        /// raises the far-away alert.
        /// </summary>
        private const int MaximalCompletionDistanceMeters = 200;

        private readonly INativeLocationManager _nativeLocationManager;
        private readonly IDistanceService _distanceService;

        /// <summary>
        /// Created per route and company in the constructor. It is the source of the Route and
        /// IsDriving streams and takes the arrive, complete and change-answers calls.
        /// </summary>
        private readonly IRouteManager _routeManager;
        private readonly ICompletionCommandService _completionCommandService;
        private readonly IRouteItemParametersFactory _routeItemParametersFactory;
        private readonly INavigationService _navigationService;
        private readonly IMapNavigationServiceIdStorage _mapNavigationServiceIdStorage;
        private readonly IMapNavigationServiceFactory _mapNavigationServiceFactory;
        /// <summary>
        /// Holds per route and company whether the user dismissed the not-driving popup. A stored
        /// record keeps ShowNotDriving false.
        /// </summary>
        private readonly INotDrivingPopupDismissalStorage _notDrivingPopupDismissalStorage;

        /// <summary>
        /// Raised when the item cannot be converted into parameters. If no handler answers it, the
        /// error flow ends without navigating back.
        /// </summary>
        public ReactiveUI.Interaction<Alert, bool> ErrorConfirmation { get; } = new ReactiveUI.Interaction<Alert, bool>(ReactiveUI.RxApp.MainThreadScheduler);

        /// <summary>
        /// Any dependency left null is resolved from Locator.Current. routeId and companyId select
        /// the route, and stopId fixes a single item; a null stopId follows the route's next
        /// uncompleted item.
        /// </summary>
        public RouteItemDetailsViewModel(
            string routeId,
            string companyId,
            string stopId = null,
            IMainServiceLocator mainServiceLocator = null,
            ILogoutPageViewModelInitializer pageViewModelInitializer = null,
            IMapNavigationServiceIdStorage mapNavigationServiceIdStorage = null,
            IMapNavigationServiceFactory mapNavigationServiceFactory = null,
            INativeLocationManager nativeLocationManager = null,
            IDistanceService distanceService = null,
            ICompletionCommandService completionCommandService = null,
            IRouteManagerFactory routeManagerFactory = null,
            INavigationService navigationService = null,
            IRouteItemParametersFactory routeItemParametersFactory = null,
            IRouteStopServiceFactory routeStopServiceFactory = null,
            IViewModelsFactory viewModelsFactory = null,
            IDistanceConverter distanceConverter = null,
            IMapService mapService = null,
            ILocationProcessor locationProcessor = null,
            IAnswersStorage answersStorage = null,
            INotDrivingPopupDismissalStorage notDrivingPopupDismissalStorage = null)
        {
            RouteId = routeId;
            CompanyId = companyId;
            StopId = stopId;

            // Without a stop id the shown item follows the route's progress, so the screen counts
            // as the driving view. That changes the parameters factory's input and turns off the
            // pending-upload check.
            IsForDriving = stopId == null;

            // Backing subject for Navigate. Only the parameter-conversion error path pushes into
            // it, with a NavigateBack.
            var navigate = new Subject<INavigationArgs>();
            Navigate = navigate.AsObservable();

            // These dependencies are only needed while the constructor and activation block are
            // wired up, so they stay locals captured by the lambdas instead of fields.
            mainServiceLocator ??= Locator.Current.GetService<IMainServiceLocator>();
            routeManagerFactory ??= Locator.Current.GetService<IRouteManagerFactory>();
            pageViewModelInitializer ??= Locator.Current.GetService<ILogoutPageViewModelInitializer>();
            routeStopServiceFactory ??= Locator.Current.GetService<IRouteStopServiceFactory>();
            locationProcessor ??= Locator.Current.GetService<ILocationProcessor>();
            viewModelsFactory ??= Locator.Current.GetService<IViewModelsFactory>();
            distanceConverter ??= Locator.Current.GetService<IDistanceConverter>();
            answersStorage ??= Locator.Current.GetService<IAnswersStorage>();

            _completionCommandService = completionCommandService ?? Locator.Current.GetService<ICompletionCommandService>();
            _routeItemParametersFactory = routeItemParametersFactory ?? Locator.Current.GetService<IRouteItemParametersFactory>();
            _mapNavigationServiceIdStorage = mapNavigationServiceIdStorage ?? Locator.Current.GetService<IMapNavigationServiceIdStorage>();
            _mapNavigationServiceFactory = mapNavigationServiceFactory ?? Locator.Current.GetService<IMapNavigationServiceFactory>();
            _navigationService = navigationService ?? Locator.Current.GetService<INavigationService>();
            _nativeLocationManager = nativeLocationManager ?? Locator.Current.GetService<INativeLocationManager>();
            _distanceService = distanceService ?? Locator.Current.GetService<IDistanceService>();
            _notDrivingPopupDismissalStorage = notDrivingPopupDismissalStorage ??
                                               Locator.Current.GetService<INotDrivingPopupDismissalStorage>();

            MainLogoutService = mainServiceLocator.LogoutService;
            MapService = mapService ?? Locator.Current.GetService<IMapService>();

            // Runs before the route stop service is created, because that factory takes
            // ExceptionService and LoggingService as arguments.
            pageViewModelInitializer.Init(this);

            var routeStopService = routeStopServiceFactory.Create(ExceptionService, LoggingService);

            Confirmation = mainServiceLocator.Interaction;

            // Must exist before SyncCommand below, whose can-execute subscribes to IsDriving at
            // construction time.
            _routeManager = routeManagerFactory.Create(RouteId, CompanyId);

            // The four item commands are built before any activation, because SetParameters passes
            // them to each stop or pause view model it creates.
            ChangeSurveyCommand = CreateChangeSurveyCommand();
            CompleteStopCommand = CreateCompleteStopCommand();
            ArrivalCommand = CreateArrivalCommand();
            NavigateCommand = CreateNavigateCommand();

            // The menu logs out through the main logout service, whose confirmation the main screen answers.
            MenuViewModel = new MenuViewModel(
                    MenuType.RouteInfoDriving,
                    MainLogoutService.LogoutCommand,
                    null,
                    null)
                {
                    StopRouteCommand = routeStopService.StopDrivingCommand,
                    ShowStopsListCommand = ReactiveUI.ReactiveCommand.CreateFromObservable(() => _navigationService
                        .Navigate(new StopsViewModel(RouteId, CompanyId))
                        .Select(_ => new StopsArgs(
                            RouteId,
                            CompanyId))),
                    ShowAvailableRoutesCommand = ReactiveUI.ReactiveCommand.CreateFromObservable(() => _navigationService
                        .Navigate<AvailableRoutesViewModel>()
                        .Select(_ => Unit.Default))
                };

            // Lets the view answer the stop-driving prompt of the route stop service, whose
            // StopDrivingCommand the menu uses as its stop-route command.
            StopDrivingConfirmation = routeStopService.StopDrivingConfirmation;

            // Opens the synchronisation screen and emits SynchronisationArgs. The command is
            // enabled only while the route is not being driven.
            SyncCommand = ReactiveUI.ReactiveCommand.CreateFromObservable(
                () =>
                {
                    var syncViewModel = viewModelsFactory.CreateSynchronisationViewModel(
                        new RouteItemDetailsSyncParams());

                    return _navigationService.Navigate(syncViewModel)
                        .Select(_ => Unit.Default)
                        .Select(_ => new SynchronisationArgs(new RouteItemDetailsSyncParams()));
                },
                _routeManager.IsDriving
                    .Select(isDriving => !isDriving)
                    .ObserveOn(ReactiveUI.RxApp.MainThreadScheduler));

            // Takes the first value of the route stream and emits preparation args for that
            // route's description, or null when that first value is null.
            OpenPreparation = ReactiveUI.ReactiveCommand.CreateFromObservable(
                () => _routeManager.Route
                    .Take(1)
                    .Select(route =>
                    {
                        if (route is null)
                        {
                            return null;
                        }

                        INavigationArgs navigationArgs = new RoutePreparationArgs(route.RouteDescription);
                        return navigationArgs;
                    }));

            // Each menu command gets one subscription that logs results and one on
            // ThrownExceptions that passes errors to the exception service. Observing
            // ThrownExceptions stops ReactiveUI from rethrowing the error on its default exception
            // handler.
            this.MenuViewModel.StopRouteCommand
                .Subscribe(
                    __ => LoggingService.Information("Stopping route"));
            this.MenuViewModel.StopRouteCommand
                .ThrownExceptions
                .Do(e => ExceptionService.Handle(e))
                .Subscribe(
                    e => LoggingService.Error(e, "Route stop failed"));

            this.MenuViewModel.ShowStopsListCommand
                .Subscribe(
                    __ => LoggingService.Information("Showing stops"));
            this.MenuViewModel.ShowStopsListCommand
                .ThrownExceptions
                .Do(e => ExceptionService.Handle(e))
                .Subscribe(
                    e => LoggingService.Error(e, "Showing stops failed"));

            this.MenuViewModel.ShowAvailableRoutesCommand
                .Subscribe(
                    __ => LoggingService.Information("Going to available routes"));
            this.MenuViewModel.ShowAvailableRoutesCommand
                .ThrownExceptions
                .Do(e => ExceptionService.Handle(e))
                .Subscribe(
                    e => LoggingService.Error(e, "Going to available routes failed"));

            // Everything below lives only while the view is active. It is disposed on deactivation
            // and built again on the next activation, including both map layers.
            this.WhenActivated(disposables =>
            {
                // Applies stored survey answers. ForkJoin waits for the stored answers and the
                // first non-null Parameters to complete, and the answers are used only when their
                // CallerId equals this item's id. For example, answers with CallerId "B" on item
                // "A" are filtered out, so nothing is processed and nothing is deleted.
                var processedAnswers = answersStorage.Get()
                    .ForkJoin(
                        this.WhenAnyValue(x => x.Parameters)
                            .Where(parameters => parameters != null)
                            .Take(1),
                        (answers, parameters) => (answers, parameters))
                    .Where(
                        tuple => tuple.answers != null
                                 && tuple.answers.CallerId == tuple.parameters.Id)
                    .Select(tuple => tuple.answers)
                    .SelectMany(
                        answers => ProcessSurveyResult(
                            answers.SurveyId,
                            answers.Value))
                    .Catch<INavigationArgs, Exception>(
                        e =>
                        {
                            // Mapping the error to a null result lets the Delete below still run,
                            // so the stored answers are removed even after a failed apply.
                            ExceptionService?.Handle(e);
                            return Observable.Return<INavigationArgs>(null);
                        })
                    .SelectMany(args => answersStorage.Delete());
                processedAnswers.Subscribe()
                    .DisposeWith(disposables);

                // Mirrors the route manager's driving flag into the private IsDriving property,
                // which the arrive and complete can-execute observables watch.
                _routeManager.IsDriving
                    .ObserveOn(ReactiveUI.RxApp.MainThreadScheduler)
                    .BindTo(this, x => x.IsDriving)
                    .DisposeWith(disposables);

                // True once a dismissal record exists for this route and company, such as one
                // saved by DismissPopup.
                var popupDismissal = _notDrivingPopupDismissalStorage.Get(RouteId, CompanyId)
                    .Select(dismissal => dismissal != null);
                // ShowNotDriving is true only when the route is not being driven, no dismissal is
                // stored and the item is not completed. For example, not driving, no dismissal and
                // an open item give true; any one of these changing gives false. Completed is read
                // from Parameters, so it changes with new parameters and not when a command sets
                // the local Completed flag. CombineLatest waits for all three sources, so nothing
                // shows before the first parameters.
                _routeManager.IsDriving
                    .CombineLatest(
                        popupDismissal,
                        this.WhenAnyValue(x => x.Parameters)
                            .Where(parameters => parameters != null)
                            .Select(parameters => parameters.Completed),
                        (isDriving, hasDismissal, completed) =>
                            !isDriving && !hasDismissal && !completed)
                    .ObserveOn(ReactiveUI.RxApp.MainThreadScheduler)
                    .Do(
                        showNotDriving =>
                            ShowNotDriving = showNotDriving)
                    .Subscribe()
                    .DisposeWith(disposables);

                // Recomputes the parameters on every non-null route, so the screen follows route
                // updates. Without a StopId, the item picked can move to the next uncompleted one.
                var getStopParameters = _routeManager.Route
                    .Where(route => route != null)
                    .Select(route => _routeItemParametersFactory.ToRouteItemParameters(
                        GetActualStopId(route),
                        route,
                        IsForDriving));

                // A RouteConversionException shows the error alert, then navigates back through
                // the navigation service and pushes NavigateBack on Navigate. Catch ends this
                // subscription, so later routes no longer reach SetParameters during this
                // activation.
                getStopParameters
                    .ObserveOn(ReactiveUI.RxApp.MainThreadScheduler)
                    .Do(SetParameters)
                    .Catch<Courier.Models.RouteItemParameters, RouteConversionException>(_ => this.ErrorConfirmation
                        .Handle(new Alert(
                            AppResources.StopDetailsErrorPopupTitle,
                            AppResources.StopDetailsInitializationErrorPopupMessage,
                            AppResources.StopDetailsErrorButtonText,
                            false))
                        .SelectMany(showNotDriving => _navigationService.NavigateBack())
                        .Do(_ => navigate.OnNext(
                            new NavigateBack()))
                        .Catch<bool, ReactiveUI.UnhandledInteractionException<Alert, bool>>(
                            __ => Observable.Return(false))
                        .Select(_ => (Courier.Models.StopParameters)null))
                    .Subscribe()
                    .DisposeWith(disposables);

                // Keeps the menu's route name, item count and total distance current with each
                // route. The count is route.Items.Count, formatted with the current culture.
                _routeManager.Route
                    .Where(route => route != null)
                    .ObserveOn(ReactiveUI.RxApp.MainThreadScheduler)
                    .Do(route =>
                    {
                        MenuViewModel.RouteName = route.RouteDescription.Name;
                        MenuViewModel.TotalStops = route.Items.Count.ToString(CultureInfo.CurrentCulture);
                        MenuViewModel.TotalDistanceKm = distanceConverter.ToStringKm(route.RouteDescription.TotalDistanceMeters);
                    })
                    .Subscribe()
                    .DisposeWith(disposables);

                // Adds a stops layer with a marker at the item's coordinates. The equality
                // comparer drops repeated coordinates, so a route update that leaves the position
                // unchanged adds no further layer.
                this.WhenAnyValue(x => x.Coordinates)
                    .Where(coordinates => coordinates != null)
                    .DistinctUntilChanged(x => x, new CoordinatesEqualityComparer())
                    .ObserveOn(ReactiveUI.RxApp.MainThreadScheduler)
                    .Do(
                        coordinates =>
                        {
                            if (coordinates != null)
                            {
                                MapService.AddLayer(new StopsLayer(new Point(coordinates)));
                            }
                            else
                            {
                                var stopsLayer = MapService
                                    .Map
                                    .Layers
                                    .FirstOrDefault(layer => layer.Name == StopsLayer.StopsLayerName);

                                if (stopsLayer != null)
                                {
                                    MapService.RemoveLayer(stopsLayer);
                                }
                            }
                        })
                    .Subscribe()
                    .DisposeWith(disposables);

                // Starts from the device's last known location, when there is one, then follows
                // the location processor's live locations. Concat subscribes to the live stream
                // only after the last-known-location observable completes. A missing course is
                // drawn as 0.
                var currentLocationLayer = new CurrentLocationLayer(
                    _nativeLocationManager.GetLastKnownLocation()
                        .Where(location => location != null)
                        .Concat(locationProcessor.Locations)
                        .Select(location => new Point(location.Coordinates, location.Course ?? 0, CurrentLocationId)));
                MapService.AddLayer(currentLocationLayer);

                // On deactivation the layer is taken off the map and disposed on the main thread
                // scheduler, where the other map updates in this class also run.
                Disposable.Create(
                        () => Observable
                            .Start(
                                () =>
                                {
                                    MapService.RemoveLayer(currentLocationLayer);
                                    currentLocationLayer.Dispose();
                                },
                                RxApp.MainThreadScheduler))
                    .DisposeWith(disposables);

                // For each completion resources gate, Synchronizing is true while a completed item
                // outside the driving view still has stop answers for this company, route and stop
                // that are not uploaded, and the route is not being driven. Switch drops the
                // previous answer stream whenever the item id or Completed changes.
                // StartWith(false) clears the flag until the first answer list arrives.
                mainServiceLocator.CompletionResourcesGate
                    .Do(
                        completionResourcesGate =>
                        {
                            this.WhenAnyValue(x => x.Parameters.Id, x => x.Completed)
                                .Select(tuple => tuple.Item2
                                                 && !IsForDriving
                                    ? completionResourcesGate.StopAnswers
                                        .Select(
                                            answers => answers
                                                .Where(answer => answer.CompanyId == CompanyId
                                                                 && answer.RouteId == RouteId
                                                                 && answer.StopId == tuple.Item1)
                                                .Any(answer => !answer.Uploaded))
                                        .StartWith(false)
                                    : Observable.Return(false))
                                .Switch()
                                .CombineLatest(
                                    _routeManager.IsDriving,
                                    (pendingUpload, isDriving) => pendingUpload && !isDriving)
                                .ObserveOn(RxApp.MainThreadScheduler)
                                .BindTo(this, x => x.Synchronizing)
                                .DisposeWith(disposables);
                        })
                    .Subscribe()
                    .DisposeWith(disposables);
            });
        }

        public string RouteId { get; }

        public string CompanyId { get; }

        public string StopId { get; }

        /// <summary>
        /// True when no stop id was given. The item shown then follows the route's next uncompleted
        /// item, and pending uploads are not tracked.
        /// </summary>
        public bool IsForDriving { get; }

        /// <summary>
        /// Replaced by SetParameters on every new parameters value, with a stop or pause details
        /// view model.
        /// </summary>
        [ReactiveUI.Fody.Helpers.Reactive]
        public IRouteItemViewModel RouteItemViewModel { get; private set; }

        /// <summary>
        /// Null until the first route converts. Commands read it when they execute, not when they
        /// are created.
        /// </summary>
        [ReactiveUI.Fody.Helpers.Reactive]
        public Courier.Models.RouteItemParameters Parameters { get; private set; }

        [ReactiveUI.Fody.Helpers.Reactive]
        public bool HasSurvey { get; private set; }

        /// <summary>
        /// Starts from the parameters, then is set true locally once CompleteAssignment succeeds,
        /// without waiting for a new route.
        /// </summary>
        [ReactiveUI.Fody.Helpers.Reactive]
        public bool Completed { get; private set; }

        /// <summary>
        /// Taken from stop parameters and set to null for a pause. Non-null values drive the stops
        /// map layer.
        /// </summary>
        [ReactiveUI.Fody.Helpers.Reactive]
        public Courier.Models.Coordinates Coordinates { get; private set; }

        /// <summary>
        /// Emits ArrivalArgs after an accepted arrival, or null when the user declines the prompt
        /// or no arrival view model could be built.
        /// </summary>
        public ReactiveUI.ReactiveCommand<Unit, INavigationArgs> ArrivalCommand { get; }

        /// <summary>
        /// Emits SurveyArgs that reopen the survey of an already completed item.
        /// </summary>
        public ReactiveUI.ReactiveCommand<Unit, SurveyArgs> ChangeSurveyCommand { get; }

        /// <summary>
        /// Emits the completion service's navigation args, SurveyArgs when a survey must be filled
        /// first, or null when the user declines.
        /// </summary>
        public ReactiveUI.ReactiveCommand<Unit, INavigationArgs> CompleteStopCommand { get; }

        /// <summary>
        /// Opens an external map navigator, or the navigator selection screen, for items that have
        /// a location.
        /// </summary>
        public ReactiveUI.ReactiveCommand<Unit, Unit> NavigateCommand { get; }

        public ReactiveUI.ReactiveCommand<Unit, INavigationArgs> OpenPreparation { get; }

        [ReactiveUI.Fody.Helpers.Reactive]
        private bool IsDriving { get; set; }

        [ReactiveUI.Fody.Helpers.Reactive]
        public bool ShowNotDriving { get; private set; }

        /// <summary>
        /// Starts from stop parameters, is false for a pause, and is set true locally after the
        /// route manager accepts an arrival.
        /// </summary>
        [ReactiveUI.Fody.Helpers.Reactive]
        private bool Arrived { get; set; }

        /// <summary>
        /// Used by ValidateArrivalAndCompletion for its prompts. A prompt that nothing handles
        /// counts as declined.
        /// </summary>
        public ReactiveUI.Interaction<Alert, bool> Confirmation { get; }

        public ILogoutService LogoutService { get; set; }
        /// <summary>
        /// Comes from the main service locator and provides the menu's logout command.
        /// </summary>
        public ILogoutService MainLogoutService { get; set; }

        public ReactiveUI.ReactiveCommand<Unit, SynchronisationArgs> SyncCommand { get; }

        public ReactiveUI.Interaction<Alert, bool> StopDrivingConfirmation { get; }

        /// <summary>
        /// Built in the constructor. Its route name, item count and distance are refreshed from
        /// each route during activation.
        /// </summary>
        public MenuViewModel MenuViewModel { get; set; }

        public IMapService MapService { get; }

        /// <summary>
        /// True while a completed item's answers wait for upload and the route is not being driven.
        /// </summary>
        [ReactiveUI.Fody.Helpers.Reactive]
        public bool Synchronizing { get; private set; }

        /// <summary>
        /// Navigation requests raised by this view model. Only the conversion error path pushes
        /// into it.
        /// </summary>
        public IObservable<INavigationArgs> Navigate { get; }

        /// <summary>
        /// Waits for the first non-null Parameters, then applies the answers to the item's first
        /// assignment. If the item is already completed, the answers replace the stored ones
        /// through ChangeSurvey and the result is null. Otherwise the assignment is completed with
        /// the answers and the completion service's args are returned. PublishLast shares one run
        /// and replays its final value.
        /// </summary>
        private IObservable<INavigationArgs> ProcessSurveyResult(
            string surveyId,
            IReadOnlyCollection<Answer> answers)
        {
            return this
                .WhenAnyValue(x => x.Parameters)
                .Where(parameters => parameters != null)
                .Take(1)
                .SelectMany(
                    (Courier.Models.RouteItemParameters parameters) =>
                    {
                        var assignmentId = GetFirstAssignmentId(parameters);

                        // Reads the local Completed flag, so answers that arrive after the
                        // complete command has run go to ChangeSurvey even if no new route came
                        // in.
                        if (Completed)
                        {
                            return ChangeSurvey(
                                    assignmentId,
                                    surveyId,
                                    parameters,
                                    answers,
                                    _routeManager)
                                .Select(__ => (INavigationArgs)null);
                        }

                        return CompleteAssignment(
                            assignmentId,
                            parameters,
                            _routeManager,
                            surveyId,
                            answers);
                    })
                .PublishLast()
                .PermanentConnect();
        }

        /// <summary>
        /// The given StopId always wins. Otherwise it is the first uncompleted route item, or the
        /// last item once all are completed; with items A done and B open, B is chosen.
        /// </summary>
        private string GetActualStopId(Courier.Models.Route route) =>
            StopId ?? GetNextStop(route).Id;

        /// <summary>
        /// Completed and Arrived are copied out of the parameters so command can-execute can react
        /// to them. They are later set locally after arrive or complete calls, without waiting for
        /// a new route emission. Completed goes first: stored survey answers are applied as soon as
        /// Parameters is set, and they need to know whether the item is already completed.
        /// </summary>
        private void SetParameters(Courier.Models.RouteItemParameters parameters)
        {
            Completed = parameters.Completed;
            Parameters = parameters;
            // HasSurvey is derived from the new parameters before the item view model is created,
            // because that view model receives it as a plain value.
            HasSurvey = CheckHasSurvey(Parameters);

            // Any other parameters type leaves Arrived, Coordinates and RouteItemViewModel as they
            // were.
            switch (Parameters)
            {
                case StopParameters stopParameters:
                    Arrived = stopParameters.Arrived;
                    Coordinates = stopParameters.Coordinates;
                    // A new view model per parameters value. It gets the shared commands and a
                    // live Completed stream, so its buttons follow the can-execute state held
                    // here.
                    RouteItemViewModel =
                        new StopDetailsViewModel(
                            stopParameters,
                            IsForDriving,
                            HasSurvey,
                            this.WhenAnyValue(x => x.Completed),
                            ArrivalCommand,
                            ChangeSurveyCommand,
                            CompleteStopCommand,
                            NavigateCommand);
                    break;
                case PauseParameters pauseParameters:
                    Arrived = false;
                    Coordinates = null;
                    // A pause gets no arrival or navigate command, and its coordinates are
                    // cleared.
                    RouteItemViewModel =
                        new PauseDetailsViewModel(
                            pauseParameters,
                            IsForDriving,
                            HasSurvey,
                            this.WhenAnyValue(x => x.Completed),
                            ChangeSurveyCommand,
                            CompleteStopCommand);
                    break;
            }
        }

        /// <summary>
        /// Builds the arrival screen for the item as the route stands now. An item with a survey,
        /// or with at most one assignment, gets a single ArrivalViewModel; otherwise it gets a
        /// GroupArrivalViewModel. For example, three assignments and no survey give the group
        /// screen. A RouteConversionException yields null.
        /// </summary>
        private IObservable<BaseViewModel> CreateCurrentArrivalViewModel()
        {
            return _routeManager.Route
                .Where(route => route != null)
                .Take(1)
                .Select(route =>
                {
                    var currentStopId = GetActualStopId(route);
                    var parameters = _routeItemParametersFactory.ToRouteItemParameters(
                        currentStopId,
                        route,
                        IsForDriving);

                    var hasSurvey = CheckHasSurvey(parameters);

                    return (hasSurvey || parameters.Assignments.Count <= 1)
                        ? new ArrivalViewModel(
                            RouteId,
                            CompanyId,
                            currentStopId,
                            IsForDriving)
                        : new GroupArrivalViewModel(
                            RouteId,
                            CompanyId,
                            currentStopId,
                            IsForDriving) as BaseViewModel;
                })
                .Catch<BaseViewModel, RouteConversionException>(_ => Observable.Return((BaseViewModel)null))
                .PublishLast()
                .PermanentConnect();
        }

        /// <summary>
        /// Converts the first non-null route once into parameters, or null on a
        /// RouteConversionException. Unlike the activation pipeline, it does not set Parameters.
        /// </summary>
        private IObservable<Courier.Models.RouteItemParameters> GetStopParametersAsync()
        {
            return _routeManager.Route
                .Where(route => route != null)
                .Take(1)
                .Select(route => _routeItemParametersFactory.ToRouteItemParameters(GetActualStopId(route), route, IsForDriving))
                .Catch<Courier.Models.RouteItemParameters, RouteConversionException>(
                    _ =>
                    {
                        return Observable.Return((Courier.Models.RouteItemParameters)null);
                    })
                .PublishLast()
                .PermanentConnect();
        }

        private ReactiveUI.ReactiveCommand<Unit, SurveyArgs> CreateChangeSurveyCommand()
        {
            // Enabled only for a completed item that has a survey. For example, an open item with
            // a survey stays disabled until it is completed.
            var hasChangeSurveyCommandCanExecute = this.WhenAnyValue(
                x => x.Parameters,
                x => x.Completed,
                x => x.HasSurvey,
                (parameters, completed, hasSurvey) =>
                    parameters != null && completed && hasSurvey)
                .ObserveOn(ReactiveUI.RxApp.MainThreadScheduler);

            var commandResult = ReactiveUI.ReactiveCommand.Create(
                () =>
                {
                    // The survey of the first assignment is the one reopened, matching
                    // CheckHasSurvey.
                    var surveyId = GetSurveyId(Parameters);

                    return new SurveyArgs(
                        Parameters.RouteId,
                        Parameters.CompanyId,
                        surveyId,
                        Parameters.Id,
                        RouteItemContext.FromParameters(Parameters));
                },
                hasChangeSurveyCommandCanExecute);

            commandResult
                .ThrownExceptions
                .Do(e => ExceptionService?.Handle(e))
                .Subscribe();

            return commandResult;
        }

        private ReactiveUI.ReactiveCommand<Unit, INavigationArgs> CreateCompleteStopCommand()
        {
            // Enabled for an uncompleted item while driving. The last item also needs every other
            // stop completed; for example, the last of five with one other stop still open stays
            // disabled.
            var hasCompleteStopCommandCanExecute = this.WhenAnyValue(
                x => x.Parameters,
                x => x.Completed,
                x => x.IsDriving,
                (parameters, completed, isDriving) =>
                    parameters != null && CheckCanCompleteStop(completed, isDriving, parameters))
                .ObserveOn(ReactiveUI.RxApp.MainThreadScheduler);

            var commandResult = ReactiveUI.ReactiveCommand.CreateFromObservable(
                () =>
                {
                    // Both ids come from the Parameters current when the command runs, before the
                    // confirmation prompt is shown.
                    var firstAssignmentId = GetFirstAssignmentId(Parameters);
                    var surveyId = GetSurveyId(Parameters);

                    return ValidateArrivalAndCompletion()
                        .SelectMany(
                            (bool valid) =>
                            {
                                if (!valid)
                                {
                                    return Observable.Return<INavigationArgs>(null);
                                }

                                // Without a survey, the first assignment is completed at once.
                                // With one, SurveyArgs open the survey, and completion happens
                                // later when matching answers are found in storage on activation.
                                return !HasSurvey
                                    ? CompleteAssignment(
                                        firstAssignmentId,
                                        Parameters,
                                        _routeManager)
                                    : Observable.Return(new SurveyArgs(
                                            Parameters.RouteId,
                                            Parameters.CompanyId,
                                            surveyId,
                                            Parameters.Id,
                                            RouteItemContext.FromParameters(Parameters)));
                            });
                },
                hasCompleteStopCommandCanExecute);

            commandResult
                .ThrownExceptions
                .Do(e => ExceptionService?.Handle(e))
                .Subscribe();

            return commandResult;
        }

        private ReactiveUI.ReactiveCommand<Unit, INavigationArgs> CreateArrivalCommand()
        {
            // Enabled while driving and not yet arrived, once parameters exist.
            var hasArrivalCommandCanExecute = this.WhenAnyValue(
                x => x.Parameters,
                x => x.IsDriving,
                x => x.Arrived,
                (parameters, isDriving, arrived) =>
                    parameters != null && CheckCanArrive(isDriving, arrived))
                .ObserveOn(ReactiveUI.RxApp.MainThreadScheduler);

            var commandResult = ReactiveUI.ReactiveCommand.CreateFromObservable(
                () =>
                {
                    return ValidateArrivalAndCompletion()
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .SelectMany(
                            (bool valid) =>
                            {
                                if (!valid)
                                {
                                    return Observable.Return<INavigationArgs>(null);
                                }

                                // Arrives for all of the item's assignments in one call. It then
                                // sets Arrived locally so the command disables itself, and opens
                                // the arrival screen built from the latest route.
                                var arrival = _routeManager.Arrive(
                                        Parameters.Id,
                                        Parameters.Assignments.Select(assignment => assignment.Id).ToList())
                                    .ObserveOn(RxApp.MainThreadScheduler)
                                    .Do(_ => Arrived = true)
                                    .SelectMany(_ => CreateCurrentArrivalViewModel())
                                    .SelectMany(arrival => arrival != null
                                        ? _navigationService.Navigate((IPageViewModel)arrival).Select(_ => arrival)
                                        : Observable.Return(arrival))
                                    .Select(
                                        viewModel =>
                                        {
                                            // The final flag tells the receiver whether the group
                                            // arrival screen was opened.
                                            return viewModel != null
                                                ? new ArrivalArgs(
                                                    RouteId,
                                                    CompanyId,
                                                    Parameters.Id,
                                                    IsForDriving,
                                                    viewModel is GroupArrivalViewModel)
                                                : null;
                                        });

                                return arrival;
                            });
                },
                hasArrivalCommandCanExecute);

            commandResult
                .ThrownExceptions
                .Do(e => ExceptionService?.Handle(e))
                .Subscribe();

            return commandResult;
        }

        private ReactiveUI.ReactiveCommand<Unit, Unit> CreateNavigateCommand()
        {
            // Enabled only when the current parameters carry a location.
            var navigateToCanExecute = this.WhenAnyValue(
                    x => x.Parameters)
                .Select(parameters => parameters is LocationRouteItemParameters)
                .ObserveOn(ReactiveUI.RxApp.MainThreadScheduler);

            var commandResult = ReactiveUI.ReactiveCommand.CreateFromObservable(
                () =>
                {
                    return _mapNavigationServiceIdStorage.Get()
                        .ObserveOn(ReactiveUI.RxApp.MainThreadScheduler)
                        .Do(
                            navigationServiceId =>
                            {
                                // Parameters may have changed since can-execute was last
                                // evaluated, so the type is checked again here.
                                if (!(Parameters is LocationRouteItemParameters locationParameters))
                                {
                                    return;
                                }

                                // Picks a navigator: the only one when exactly one exists,
                                // otherwise the one matching the stored id. For example, two
                                // navigators and no stored id, or an id that matches none, open
                                // the selection screen instead.
                                var navigators = _mapNavigationServiceFactory.CreateMapNavigators();

                                IMapNavigationService navigationService = null;
                                if (navigators.Count == 1)
                                {
                                    navigationService = navigators.Single();
                                }
                                else if (!string.IsNullOrWhiteSpace(navigationServiceId))
                                {
                                    var selectedNavigator = navigators.FirstOrDefault(
                                        service => service.Id == navigationServiceId);

                                    if (selectedNavigator != null)
                                    {
                                        navigationService = selectedNavigator;
                                    }
                                }

                                if (navigationService != null)
                                {
                                    LoggingService?.Information("Opening navigator");

                                    navigationService.Navigate(
                                        locationParameters.Coordinates,
                                        locationParameters.AddressDescription,
                                        locationParameters.VehicleType);
                                }
                                else
                                {
                                    LoggingService?.Information("Opening navigator selection");
                                    var navigationSelectionViewModel = new NavigationSelectionViewModel(
                                        locationParameters.Coordinates,
                                        locationParameters.AddressDescription,
                                        locationParameters.VehicleType);

                                    _navigationService.Navigate(
                                        navigationSelectionViewModel);
                                }
                            })
                        .Select(
                            _ =>
                                Unit.Default);

                },
                navigateToCanExecute);

            commandResult
                .ThrownExceptions
                .Do(e => ExceptionService?.Handle(e))
                .Subscribe();

            return commandResult;
        }

        /// <summary>
        /// Returns an empty string, not null, when the item has no assignments.
        /// </summary>
        private string GetFirstAssignmentId(Courier.Models.RouteItemParameters routeItemParameters) =>
            routeItemParameters.Assignments.FirstOrDefault()?.Id ?? string.Empty;

        /// <summary>
        /// Null when there are no assignments or the first assignment has no survey.
        /// </summary>
        private string GetSurveyId(Courier.Models.RouteItemParameters routeItemParameters) =>
            routeItemParameters.Assignments.FirstOrDefault()?.SurveyId;

        /// <summary>
        /// Only the first assignment's survey counts. Its id is looked up in the parameters'
        /// Surveys, and the item has a survey only when that lookup yields a non-null value.
        /// </summary>
        private static bool CheckHasSurvey(Courier.Models.RouteItemParameters routeItemParameters)
        {
            var surveyId = routeItemParameters.Assignments.FirstOrDefault()?.SurveyId;
            var survey = surveyId != null ? routeItemParameters.Surveys[surveyId] : null;
            return survey != null;
        }

        /// <summary>
        /// Completes one assignment through the route manager, optionally with a survey and
        /// answers, and sets Completed on the main thread. The completion command service then
        /// chooses the next navigation from the item's route, company, driving mode and next and
        /// last flags.
        /// </summary>
        private IObservable<INavigationArgs> CompleteAssignment(
            string assignmentId,
            Courier.Models.RouteItemParameters routeItemParameters,
            IRouteManager routeManager,
            string surveyId = null,
            IReadOnlyCollection<Answer> answers = null)
        {
            var result = routeManager.CompleteAssignment(
                    routeItemParameters.Id,
                    assignmentId,
                    surveyId,
                    answers)
                .ObserveOn(ReactiveUI.RxApp.MainThreadScheduler)
                .Do(_ => Completed = true)
                .SelectMany(
                    _ =>
                    _completionCommandService.HandleStopCompletion(
                        routeItemParameters.RouteId,
                        routeItemParameters.CompanyId,
                        routeItemParameters.IsForDriving,
                        routeItemParameters.IsNext,
                        routeItemParameters.IsLast));

            return result;
        }

        private IObservable<Unit> ChangeSurvey(
            string assignmentId,
            string surveyId,
            Courier.Models.RouteItemParameters routeItemParameters,
            IReadOnlyCollection<Answer> newAnswers,
            IRouteManager routeManager)
        {
            // Replaces the answers of an already completed assignment. Completed is left
            // unchanged.
            return routeManager.ChangeAnswers(routeItemParameters.Id, assignmentId, surveyId, newAnswers)
                .PublishLast()
                .PermanentConnect();
        }

        /// <summary>
        /// Emits true when the action may go ahead. An item that is not next gets the out-of-order
        /// question. Otherwise the distance and delivery-window checks run, and a far-away alert
        /// takes precedence over an early one. For example, 350 m away and before DeliverAfterUtc
        /// gives the far-away alert. No alert means true; otherwise the user's answer is returned,
        /// and an unhandled prompt counts as false.
        /// </summary>
        private IObservable<bool> ValidateArrivalAndCompletion()
        {
            // IsNext is read when this method is called. Only its emission is moved to the task
            // pool scheduler.
            return Observable.Return(
                    Parameters.IsNext,
                    ReactiveUI.RxApp.TaskpoolScheduler)
                .SelectMany(
                    isNext =>
                    {
                        if (!isNext)
                        {
                            return Observable.Return(new Alert(
                                AppResources.StopDetailsOutOfOrderConfirmationTitle,
                                AppResources.StopDetailsOutOfOrderConfirmationMessage,
                                AppResources.Yes,
                                AppResources.No));
                        }

                        return _nativeLocationManager.GetLastKnownLocation()
                            .Select(
                                (DeviceLocation lastLocation) =>
                                {
                                    var isNearby = true;
                                    var isSoon = true;
                                    // Items without a location pass both checks.
                                    if (!(Parameters is LocationRouteItemParameters locationParameters))
                                    {
                                        return (isNearby, isSoon);
                                    }

                                    // With no known location, the distance check passes.
                                    if (lastLocation != null)
                                    {
                                        var distance = _distanceService.CalculateDistanceMeters(
                                            locationParameters.Coordinates,
                                            lastLocation.Coordinates);
                                        isNearby = distance <= MaximalCompletionDistanceMeters;
                                    }

                                    // Without a time constraint or DeliverAfterUtc, the timing
                                    // check passes. For example, a window opening at 10:30 UTC
                                    // makes an action at 10:20 UTC early.
                                    if (locationParameters.TimeConstraint?.DeliverAfterUtc is { } deliverAfterUtc)
                                    {
                                        isSoon = DateTimeOffset.UtcNow >= deliverAfterUtc;
                                    }

                                    return (isNearby, isSoon);
                                })
                            .Select(
                                tuple =>
                                {
                                    var (isNearby, isSoon) = tuple;
                                    if (isNearby && isSoon)
                                    {
                                        return null;
                                    }

                                    if (!isNearby)
                                    {
                                        return new Alert(
                                            AppResources.StopDetailsCompletionConfirmationTitleFarAway,
                                            AppResources.StopDetailsCompletionConfirmationMessageFarAway,
                                            AppResources.ArrivalConfirmationComplete,
                                            AppResources.ArrivalConfirmationCancel);
                                    }

                                    return new Alert(
                                        AppResources.StopDetailsCompletionConfirmationTitleEarly,
                                        AppResources.StopDetailsCompletionConfirmationMessageEarly,
                                        AppResources.ArrivalConfirmationComplete,
                                        AppResources.ArrivalConfirmationCancel);
                                });
                    })
                .SelectMany(
                    (Alert alert) =>
                    {
                        if (alert == null)
                        {
                            return Observable.Return(true);
                        }

                        return Confirmation.Handle(alert)
                            .Do(confirmed => LoggingService.Information("Completion confirmed: {confirmed}", confirmed))
                            .Catch<bool, ReactiveUI.UnhandledInteractionException<Alert, bool>>(
                                _ => Observable.Return(false));

                    });
        }

        /// <summary>
        /// An empty Items list makes Last throw InvalidOperationException.
        /// </summary>
        private static RouteItem GetNextStop(Courier.Models.Route route) =>
            route.Items.FirstOrDefault(item => !item.Completed) ?? route.Items.Last();

        private bool CheckCanCompleteStop(bool completed, bool isDriving, Courier.Models.RouteItemParameters parameters)
        {
            // For example, an open item while driving that is not last gives true, and the same
            // item while not driving gives false.
            return !completed
                   && isDriving
                   && (!parameters.IsLast || parameters.AllOtherStopsCompleted);
        }

        private static bool CheckCanArrive(bool isDriving, bool arrived) => isDriving && !arrived;

        /// <summary>
        /// Converts the route once. When the item has a location, is arrived and is not completed,
        /// this view model is paired with the arrival view model to open on top; otherwise the pair
        /// carries null. Parameters is not set here, and PublishLast shares the one result.
        /// </summary>
        public IObservable<(RouteItemDetailsViewModel, BaseViewModel)> Init()
        {
            return GetStopParametersAsync()
                .ObserveOn(ReactiveUI.RxApp.MainThreadScheduler)
                .SelectMany(
                    stopParameters =>
                    {
                        if (stopParameters is LocationRouteItemParameters { Arrived: true }
                                && !stopParameters.Completed)
                        {
                            return CreateCurrentArrivalViewModel()
                                .Select(arrival => (this, arrival));
                        }

                        return Observable.Return((this, (BaseViewModel)null));
                    })
                .PublishLast()
                .PermanentConnect();
        }

        public IObservable<Unit> DismissPopup()
        {
            // Saves a dismissal for this route and company. ShowNotDriving reacts only if the
            // storage stream read during activation emits the new record.
            var popupDismissal = new PopupDismissal(RouteId, CompanyId);
            return _notDrivingPopupDismissalStorage.Save(popupDismissal);
        }

        [ReactiveUI.Fody.Helpers.Reactive]
        public ILoggingService LoggingService { get; set; }

        [ReactiveUI.Fody.Helpers.Reactive]
        public IExceptionService ExceptionService { get; set; }
    }
}
