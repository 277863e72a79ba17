/*
 * Lists the routes a courier can take, adds the route currently being driven, and switches the
 * page menu and its error and empty-list messages to match. The constructor creates the fetch,
 * refresh and back commands and the interactions straight away, and takes any dependency not
 * passed in from the Splat locator. It also starts a single initialisation that builds the
 * converter, the route stop service, the menu and the back-to-route command. Each activation waits
 * for that initialisation and then wires subscriptions. Fetched or refreshed lists are combined
 * with the driving service's current route and diffed into a SourceList exposed as
 * RouteViewModels. The same route stream switches the menu between profile mode and route-info
 * mode, and fetches the routes again when driving ends.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using Courier.Comparer;
using Courier.Comparer.Equality.ViewModel;
using Courier.Converters.Interfaces;
using Courier.Enum;
using Courier.Exceptions;
using Courier.Factory.Service.Interfaces;
using Courier.Models;
using Courier.Models.Navigation;
using Courier.Models.Util;
using Courier.Services.Auth.Interfaces;
using Courier.Services.Interfaces;
using Courier.Services.Rest.Interfaces;
using Courier.Services.RouteServices.Interfaces;
using Courier.ViewModels.Initializers.Interfaces;
using Courier.ViewModels.Interfaces;
using Courier.ViewModels.RouteItemDetails;
using DynamicData;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using EvriNor.Mobile.Core.Extensions;
using EvriNor.Mobile.Core.Models;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using Splat;

namespace Courier.ViewModels
{
    /// <summary>
    /// The ILogoutPageViewModel properties at the bottom are the ones InitAsync receives through
    /// this instance, and the initialisation and activation steps read them.
    /// </summary>
    public class AvailableRoutesViewModel
        : BaseViewModel,
            ILogoutPageViewModel
    {
        /// <summary>
        /// One instance shared by every page. ToViewModels sorts with it before grouping by local
        /// date, so it decides which route in each day gets the date header.
        /// </summary>
        private static readonly RouteDescriptionComparer RouteDescriptionComparer = new RouteDescriptionComparer();

        /// <summary>
        /// Backs RouteViewModels. It is changed only through EditDiff on the main thread, in the
        /// activation block.
        /// </summary>
        private readonly SourceList<AvailableRouteViewModel> _routeViewModelsCache;
        private readonly IAvailableRoutesService _availableRoutesService;
        private readonly IDrivingService _drivingService;

        /// <summary>
        /// Assigned in the task-pool initialisation step, so it is null until InitAsync has
        /// emitted.
        /// </summary>
        private IAvailableRouteViewModelConverter _availableRouteViewModelConverter;
        /// <summary>
        /// Also set during initialisation. ToViewModels reads it with ?., so a null stop command is
        /// passed if that code runs earlier.
        /// </summary>
        private IRouteStopService _routeStopService;

        /// <summary>
        /// Built during initialisation. The menu and every route row share this same instance, and
        /// it can execute only while the driving service reports a route.
        /// </summary>
        private ReactiveCommand<Unit, RouteItemDetailsArgs> _backToRouteCommand;

        /// <summary>
        /// These three flags are written by FetchRoutes and its error path. They are read only when
        /// a request finishes, to set the three Show properties.
        /// </summary>
        private bool _fetchedRoutes;
        private bool _receivedPermissionsError;
        private bool _receivedUnknownError;

        public AvailableRoutesViewModel(
            INavigationService navigationService = null,
            IAvailableRoutesService availableRoutesService = null,
            IAvailableRouteViewModelConverter availableRouteViewModelConverter = null,
            ILogoutPageViewModelInitializer logoutPageViewModelInitializer = null,
            IRouteStopServiceFactory routeStopServiceFactory = null,
            IDrivingService drivingService = null,
            IDistanceConverter distanceConverter = null,
            IMainServiceLocator mainServiceLocator = null)
        {
            _routeViewModelsCache = new SourceList<AvailableRouteViewModel>();

            // The fetch commands are made here, so a view binds the commands that fetch from its
            // first activation on. They run once initialisation has set the logout service.
            FetchRoutesCommand = ReactiveCommand.CreateFromObservable(
                () => FetchRoutes(LogoutService.CancellationToken));

            // Refresh can't execute while the logout command is running. FetchRoutesCommand has no
            // such condition.
            RefreshRoutesCommand = ReactiveCommand.CreateFromObservable(
                () => FetchRoutes(LogoutService.CancellationToken),
                this.WhenAnyObservable(viewModel => viewModel.LogoutService.LogoutCommand.IsExecuting)
                    .Select(x => !x)
                    .ObserveOn(RxApp.MainThreadScheduler));

            // Replaced during initialisation by the stop service's interaction. Because the
            // property is [Reactive], bindings pick up the new one.
            StopDrivingConfirmation = new Interaction<Alert, bool>(RxApp.MainThreadScheduler);

            // The view answers the logout confirmation here from its first activation on. The
            // page's logout service, set once initialisation finishes, asks through it.
            LogoutInteraction = new Interaction<Alert, bool>(RxApp.MainThreadScheduler);
            // WhenAnyObservable subscribes again whenever LogoutService is replaced, so OnLogout
            // follows the command of the current logout service.
            OnLogout = this.WhenAnyObservable(viewModel => viewModel.LogoutService.LogoutCommand);

            // Only FetchRoutesCommand drives this. A refresh does not set Fetching.
            this.WhenAnyObservable(viewModel => viewModel.FetchRoutesCommand.IsExecuting)
                .BindTo(this, viewModel => viewModel.Fetching);

            // An argument passed in is used as it is. Otherwise the service comes from the Splat
            // locator. The same pattern applies to every optional parameter.
            _availableRoutesService = availableRoutesService ??
                                      Splat.Locator.Current.GetService<IAvailableRoutesService>();

            _drivingService = drivingService ??
                                      Splat.Locator.Current.GetService<IDrivingService>();

            logoutPageViewModelInitializer ??= Splat.Locator.Current.GetService<ILogoutPageViewModelInitializer>();
            navigationService ??= Locator.Current.GetService<INavigationService>();

            // A back navigation that does not happen blocks the back press that asked for it.
            Back = ReactiveCommand.CreateFromObservable(navigationService.NavigateBack);
            // Example: NavigateBack emits false, so OnBackClickBlock emits one Unit. When it emits
            // true, nothing passes.
            OnBackClickBlock = Back.Where(navigated => !navigated).Select(_ => Unit.Default);
            OnMenuService = this.WhenAnyValue(viewModel => viewModel.MenuViewModel);

            mainServiceLocator ??= Splat.Locator.Current.GetService<IMainServiceLocator>();

            // Read once at construction from the main locator. It is separate from the page's
            // LogoutService, which arrives later through initialisation.
            MainLogoutService = mainServiceLocator.LogoutService;

            // Change sets arrive on the task pool. A subscriber that touches UI must move to the
            // main thread itself.
            RouteViewModels = _routeViewModelsCache
                .Connect()
                .ObserveOn(RxApp.TaskpoolScheduler);

            //completely new page
            var newCreationInit = logoutPageViewModelInitializer.InitAsync(this, RxApp.TaskpoolScheduler)
                .ObserveOn(RxApp.TaskpoolScheduler)
                .Do(_ =>
                {
                    // Runs on the task pool after InitAsync emits. The logging and exception
                    // services are expected to be available from here on.
                    LoggingService.Information("Initializing dependencies");

                    _availableRouteViewModelConverter = (availableRouteViewModelConverter ??
                                                         Splat.Locator.Current
                                                             .GetService<IAvailableRouteViewModelConverter>());

                    distanceConverter ??= Splat.Locator.Current.GetService<IDistanceConverter>();
                    routeStopServiceFactory ??= Splat.Locator.Current.GetService<IRouteStopServiceFactory>();
                    // The stop service is built with the page's own exception and logging
                    // services, which is why it is created here and not in the constructor body.
                    _routeStopService = routeStopServiceFactory.Create(ExceptionService, LoggingService);

                })
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(_ =>
                {
                    // This second step moves to the main thread because it registers the
                    // interaction handler and creates the menu that the view binds.
                    var logoutCommand = LogoutService.LogoutCommand;

                    LogoutService.LogoutConfirmation.RegisterHandler(context =>
                        LogoutInteraction.Handle(context.Input).Do(context.SetOutput));

                    // The menu starts in profile mode with only the logout command. The route
                    // subscription in the activation block switches it once a route is driven.
                    MenuViewModel = new MenuViewModel(MenuType.Profile, logoutCommand);

                    // Each execution takes the first non-null route, navigates to that route's
                    // details page, and emits args carrying the same Id and CompanyId. Its
                    // can-execute follows whether the driving service currently has a route.
                    _backToRouteCommand = ReactiveCommand.CreateFromObservable<RouteItemDetailsArgs>(
                        () => _drivingService.Route
                            .Where(route => route is not null)
                            .Take(1)
                            .Select(route => route.RouteDescription)
                            .SelectMany(routeDescription =>
                                navigationService
                                    .Navigate<RouteItemDetailsViewModel>(
                                        new RouteItemDetailsViewModel(routeDescription.Id, routeDescription.CompanyId))
                                    .Select(_ => new RouteItemDetailsArgs(
                                        routeDescription.Id,
                                        routeDescription.CompanyId))
                            ),
                        _drivingService.Route
                            .Select(route => route != null)
                            .ObserveOn(RxApp.MainThreadScheduler)
                    );

                    // From here on, views bound to StopDrivingConfirmation answer the stop
                    // service's own interaction.
                    StopDrivingConfirmation = _routeStopService.StopDrivingConfirmation;
                }).PublishLast();

            // PublishLast with a permanent connection runs the initialisation once, at
            // construction. Every later activation subscribes to the same cached result, so
            // dependencies are not rebuilt. The activation block below only runs after the page's
            // services and the menu exist.
            newCreationInit.PermanentConnect();

            // All subscriptions made here go into disposables and are dropped on deactivation. The
            // next activation builds them again on top of the cached initialisation result.
            this.WhenActivated(disposables =>
            {
                newCreationInit
                    .ObserveOn(RxApp.TaskpoolScheduler)
                    .Do(_ =>
                    {
                        FetchRoutesCommand
                            .Subscribe(_ => LoggingService.Information("Routes are fetched"))
                            .DisposeWith(disposables);

                        RefreshRoutesCommand
                            .Subscribe(_ => LoggingService.Information("Routes are refreshed"))
                            .DisposeWith(disposables);


                        // StartWith gives CombineLatest an empty first list. While a route is
                        // driven, that route is therefore shown on its own before any fetch
                        // returns.
                        var fetchOnBeginCommand = FetchRoutesCommand
                            .Merge(RefreshRoutesCommand)
                            .StartWith(new List<RouteDescription>());

                        // show existing route

                        var activeRoute = _drivingService.Route
                            .Select(route => route);

                        // combine active route
                        var combined = fetchOnBeginCommand.CombineLatest(activeRoute, (first, activeRoute) =>
                        {
                            // With no driven route, the fetched list passes through unchanged and
                            // no row is marked current.
                            if (activeRoute == null)
                            {
                                return ToViewModels(first, activeRoute);
                            }

                            var activeRouteDescription = activeRoute.RouteDescription;

                            // The driven route counts as already fetched only when both Id and
                            // CompanyId match, so it is not listed twice.
                            if (first.Any(route =>
                                route.Id == activeRouteDescription.Id &&
                                route.CompanyId == activeRouteDescription.CompanyId))
                            {
                                return ToViewModels(first, activeRoute);
                            }

                            // Otherwise the driven route is added. Its position does not matter,
                            // because ToViewModels sorts the whole sequence again.
                            return ToViewModels(new[] {activeRouteDescription}.Concat(first), activeRoute);
                        });

                        combined
                            .ObserveOn(RxApp.MainThreadScheduler)
                            .Do(routes =>
                            {
                                // EditDiff adds and removes only the items that differ under the
                                // equality comparer. A refresh that returns the same routes
                                // therefore keeps the existing rows.
                                _routeViewModelsCache.EditDiff(
                                    routes.ToList(),
                                    new AvailableRouteViewModelEqualityComparer());
                            })
                            .Subscribe()
                            .DisposeWith(disposables);

                        // show ui error messages if needed
                        var executingOneRequest = FetchRoutesCommand.IsExecuting
                            .Skip(1)
                            .Merge(RefreshRoutesCommand.IsExecuting
                                .Skip(1))
                            .Where(executingRequest => !executingRequest);

                        var isDriving = _drivingService.Route
                            .Select(route => route != null);

                        // Skip(1) drops the value each IsExecuting stream emits when subscribed,
                        // so only the end of a real fetch or refresh passes. CombineLatest then
                        // also re-evaluates when driving starts or stops after at least one
                        // request has finished.
                        executingOneRequest
                            .CombineLatest(
                                isDriving,
                                (_, isDriving) => isDriving)
                            .ObserveOn(RxApp.MainThreadScheduler)
                            .Do(isDriving =>
                            {
                                // Worked example: not driving and the fetch returned an empty list
                                // gives ShowNoRoutes true and the other two false. A
                                // PermissionsException gives ShowPermissionsError alone. Any other
                                // error gives ShowUnknownError alone. Driving, or a non-empty
                                // fetch, clears all three.
                                ShowPermissionsError = !isDriving && !_fetchedRoutes && _receivedPermissionsError;
                                ShowUnknownError = !isDriving && !_fetchedRoutes && _receivedUnknownError;
                                ShowNoRoutes = !isDriving && !_fetchedRoutes && !_receivedPermissionsError &&
                                               !_receivedUnknownError;
                            })
                            .Subscribe()
                            .DisposeWith(disposables);

                        // These subscriptions attach to the commands the menu holds when this
                        // block runs.
                        MenuViewModel.StopRouteCommand
                            .Subscribe(_ => LoggingService.Information("Stopping route"))
                            .DisposeWith(disposables);

                        // Stop failures go first to the exception service, then to the log.
                        MenuViewModel.StopRouteCommand.ThrownExceptions
                            .Do(e => ExceptionService.Handle(e))
                            .Subscribe(e => LoggingService.Error(e, "Route stop failed"))
                            .DisposeWith(disposables);

                        MenuViewModel.ShowStopsListCommand
                            .Subscribe(_ => LoggingService.Information("Showing stops"))
                            .DisposeWith(disposables);

                        MenuViewModel.ShowStopsListCommand.ThrownExceptions
                            .Do(e => ExceptionService.Handle(e))
                            .Subscribe(e => LoggingService.Error(e, "Showing stops failed"))
                            .DisposeWith(disposables);


                        MenuViewModel.BackToRouteCommand
                            .Subscribe(_ => LoggingService.Information("Going back to route"))
                            .DisposeWith(disposables);

                        // This is the shared instance that the menu receives at 297 and every
                        // route row receives through ToViewModels.
                        _backToRouteCommand.ThrownExceptions
                            .Do(e => ExceptionService.Handle(e))
                            .Subscribe(e => LoggingService.Error(e, "Going back to route failed"))
                            .DisposeWith(disposables);

                        // Holds one error subscription at a time. Assigning a new one disposes the
                        // previous one, and deactivation disposes the last.
                        var stopsListCommandErrors = new SerialDisposable().DisposeWith(disposables);

                        _drivingService.Route
                            .ObserveOn(RxApp.MainThreadScheduler)
                            .Do(route =>
                            {
                                // A driven route switches the menu to route-info mode and fills it
                                // from this route.
                                if (route != null)
                                {
                                    var routeDescription = route.RouteDescription;

                                    MenuViewModel.MenuType = MenuType.RouteInfoAvailableRoutes;
                                    MenuViewModel.StopRouteCommand = _routeStopService.StopDrivingCommand;
                                    // A new command is created for each route emission, so it
                                    // captures that route's Id and CompanyId.
                                    MenuViewModel.ShowStopsListCommand = ReactiveCommand.CreateFromObservable(
                                        () => navigationService.Navigate<StopsViewModel>(
                                            new StopsViewModel(
                                                routeDescription.Id,
                                                routeDescription.CompanyId))
                                            .Select(_ => new StopsArgs(
                                                routeDescription.Id,
                                                routeDescription.CompanyId))
                                    );
                                    // The ShowStopsList subscriptions at 254 and 258 were attached
                                    // to the earlier command. This one follows each replacement.
                                    stopsListCommandErrors.Disposable = MenuViewModel.ShowStopsListCommand.ThrownExceptions
                                        .Do(e => ExceptionService.Handle(e))
                                        .Subscribe(e => LoggingService.Error(e, "Showing stops failed"));
                                    MenuViewModel.BackToRouteCommand = _backToRouteCommand;
                                    MenuViewModel.RouteName = routeDescription.Name;
                                    // Example: a route with 12 items shows "12" here, formatted in
                                    // the current culture.
                                    MenuViewModel.TotalStops = route.Items.Count.ToString(CultureInfo.CurrentCulture);
                                    MenuViewModel.TotalDistanceKm =
                                        distanceConverter.ToStringKm(routeDescription.TotalDistanceMeters);
                                }
                                else if (MenuViewModel.MenuType != MenuType.Profile)
                                {
                                    MenuViewModel.MenuType = MenuType.Profile;

                                    // This execution is not added to disposables, so it runs to
                                    // completion even if the page deactivates.
                                    FetchRoutesCommand.Execute()
                                        .ObserveOn(RxApp.MainThreadScheduler)
                                        .Subscribe();
                                }
                            })
                            .Subscribe()
                            .DisposeWith(disposables);

                        // fetch automatically on page open
                        FetchRoutesCommand.Execute()
                            .ObserveOn(RxApp.MainThreadScheduler)
                            .Subscribe()
                            .DisposeWith(disposables);
                    })
                    .Subscribe().DisposeWith(disposables);
            });

        }

        #region ObservableProperties

        /// <summary>
        /// The three Show flags are set together when a request ends. At most one of them is true,
        /// because the two error flags exclude each other and ShowNoRoutes requires both to be
        /// false.
        /// </summary>
        [Reactive]
        public bool ShowPermissionsError { get; private set; }

        [Reactive]
        public bool ShowUnknownError { get; private set; }

        [Reactive]
        public bool ShowNoRoutes { get; private set; }

        /// <summary>
        /// Follows _routeViewModelsCache. Emissions are delivered on the task pool.
        /// </summary>
        public IObservable<IChangeSet<AvailableRouteViewModel>> RouteViewModels { get; }

        /// <summary>
        /// Null until the main-thread initialisation step creates it. The activation block
        /// dereferences it only after that step.
        /// </summary>
        [Reactive]
        public MenuViewModel MenuViewModel { get; private set; }

        /// <summary>
        /// The menu once the page has built it.
        /// </summary>
        public IObservable<MenuViewModel> OnMenuService { get; }

        /// <summary>
        /// True while the routes are fetched; the view clears it when a refresh ends.
        /// </summary>
        [Reactive]
        public bool Fetching { get; set; }

        #endregion

        #region Commands

        [Reactive]
        public ReactiveCommand<Unit, List<RouteDescription>> FetchRoutesCommand { get; private set; }

        [Reactive]
        public ReactiveCommand<Unit, List<RouteDescription>> RefreshRoutesCommand { get; private set; }

        /// <summary>
        /// Leaves this page; emits whether the navigation happened.
        /// </summary>
        public ReactiveCommand<Unit, bool> Back { get; }

        #endregion

        [Reactive]
        public Interaction<Alert, bool> StopDrivingConfirmation { get; private set; }

        /// <summary>
        /// Asks the user to confirm a logout from this page.
        /// </summary>
        public Interaction<Alert, bool> LogoutInteraction { get; }

        /// <summary>
        /// Emits once the user has logged out from this page.
        /// </summary>
        public IObservable<Unit> OnLogout { get; }

        /// <summary>
        /// Emits when a back navigation did not happen, so the back press is ignored.
        /// </summary>
        public IObservable<Unit> OnBackClickBlock { get; }

        #region Actions

        /// <summary>
        /// Called by both commands each time they execute, so the flags are reset per request. A
        /// PermissionsException yields an empty list, which clears the rows. Any other error
        /// completes with no value, which keeps the previous rows. Errors are caught here and never
        /// reach the commands' ThrownExceptions.
        /// </summary>
        private IObservable<List<RouteDescription>> FetchRoutes(CancellationToken cancellationToken)
        {
            ResetFetchStatus();

            return _availableRoutesService
                .FetchAndUpdateRoutes(cancellationToken: cancellationToken)
                .Do(routes =>
                {
                    // True only for a non-empty result. An empty list leaves it false, which later
                    // shows the no-routes message.
                    _fetchedRoutes = routes.Any();
                })
                .Catch((Exception e) =>
                {
                    HandleException(e);

                    return e is PermissionsException
                        ? Observable.Return(new List<RouteDescription>())
                        : Observable.Empty<List<RouteDescription>>();
                });
        }

        /// <summary>
        /// Sorts the routes, groups them by local calendar day of StartTimeUtc, and marks the first
        /// route of each day to show its date. Example: two Monday routes and one Tuesday route
        /// yield showDate true, false, true.
        /// </summary>
        private IEnumerable<AvailableRouteViewModel> ToViewModels(IEnumerable<RouteDescription> routes, Route currentRoute)
        {
            return routes.OrderBy(route => route, RouteDescriptionComparer)
                .GroupBy(route => route.StartTimeUtc.ToLocalTime().Date)
                .SelectMany(group => group.Select((route, index) =>
                    _availableRouteViewModelConverter.ToRouteViewModel(route,
                        isCurrent: route.Id == currentRoute?.RouteDescription.Id && route.CompanyId == currentRoute.RouteDescription.CompanyId,
                        showDate: index == 0,
                        stopCommand: _routeStopService?.StopDrivingCommand,
                        backCommand: _backToRouteCommand)));
        }

        /// <summary>
        /// Permission errors only set their flag for the page message. Every other exception also
        /// goes to the exception service.
        /// </summary>
        private void HandleException(Exception e)
        {
            SetReceivedErrors(e);
            if (!(e is PermissionsException))
                ExceptionService.Handle(e);
        }

        /// <summary>
        /// Afterwards exactly one of the two error flags is true.
        /// </summary>
        private void SetReceivedErrors(Exception e)
        {
            if (e is PermissionsException)
                _fetchedRoutes = false;

            _receivedPermissionsError = e is PermissionsException;
            _receivedUnknownError = !(e is PermissionsException);
        }

        private void ResetFetchStatus()
        {
            // Clearing all three flags first makes them describe only the latest request.
            _fetchedRoutes = false;
            _receivedPermissionsError = false;
            _receivedUnknownError = false;
        }

        #endregion

        #region LogoutPageBindedProperties

        /// <summary>
        /// Like ExceptionService and LogoutService, this is read by the initialisation and
        /// activation steps, so it must be set by the time InitAsync emits.
        /// </summary>
        [Reactive]
        public ILoggingService LoggingService { get; set; }

        [Reactive]
        public IExceptionService ExceptionService { get; set; }

        /// <summary>
        /// Replacing it re-targets OnLogout and RefreshRoutesCommand's can-execute through
        /// WhenAnyObservable. The confirmation handler is registered only on the instance present
        /// at initialisation.
        /// </summary>
        [Reactive]
        public ILogoutService LogoutService { get; set; }

        /// <summary>
        /// Taken from the main service locator in the constructor. Nothing else in this class reads
        /// it.
        /// </summary>
        public ILogoutService MainLogoutService { get; set; }

        #endregion
    }
}
