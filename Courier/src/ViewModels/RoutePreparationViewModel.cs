/*
 * Runs the screen shown before driving one route: it shows the route's name, time window,
 * distance, stop count, status and map points, and starts or resumes driving. The constructor
 * fills these values from the given RouteDescription, then starts one shared initialization chain
 * that waits for the page initializer, resolves the map service and wires exception handling. On
 * activation, bindings hung off that chain replace the values with live data from the route
 * manager. Starting may first route through a survey; survey answers later found in storage for
 * this route start driving and push navigation through Navigate.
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
using Courier.Converters.Interfaces;
using Courier.Exceptions;
using Courier.Factory.Service.Interfaces;
using Courier.Models;
using Courier.Models.Navigation;
using Courier.Models.Navigation.Interfaces;
using Courier.Models.Survey;
using Courier.Models.Survey.Answer;
using Courier.Resources;
using Courier.Services.Auth.Interfaces;
using Courier.Services.Interfaces;
using Courier.Services.Map.Interfaces;
using Courier.Services.RouteServices.Interfaces;
using Courier.Storage.Interfaces;
using Courier.ViewModels.Interfaces;
using Courier.ViewModels.Initializers.Interfaces;
using Courier.ViewModels.RouteItemDetails;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using EvriNor.Mobile.Core.Extensions;
using EvriNor.Mobile.Core.Models;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using EvriNor.Mobile.Core.ViewModels;
using EvriNor.Mobile.Core.ViewModels.Interfaces;
using Splat;

namespace Courier.ViewModels
{
	public class RoutePreparationViewModel :
		BaseViewModel,
		ILogoutPageViewModel
	{
		#region properties

		/// <summary>
		/// Each StopsArgs result of OpenRouteManagementCommand is emitted 0.2 seconds after the
		/// navigation call emits.
		/// </summary>
		private static readonly TimeSpan RouteManagementCommandDelay = TimeSpan.FromSeconds(0.2);
		/// <summary>
		/// Receives navigation args from survey processing and from the route-in-progress dialog;
		/// exposed only as the read-only Navigate stream.
		/// </summary>
		private readonly Subject<INavigationArgs> _navigate;

		/// <summary>
		/// Emits the resolved map service once, after the page initializer completes, and replays
		/// it to late subscribers; both activation bindings and Init wait on it.
		/// </summary>
		private IObservable<IMapService> _creationInit;

		#endregion

		#region constructors

		/// <summary>
		/// Any dependency left null is resolved from the Splat locator, except mapUpdater and
		/// mapService, which are resolved later inside the initialization chain.
		/// </summary>
		public RoutePreparationViewModel(
			RouteDescription routeDescription,
			INavigationService navigationService = null,
			ILogoutPageViewModelInitializer pageViewModelInitializer = null,
			IMapService mapService = null,
			IRoutePreparationMapUpdater mapUpdater = null,
			IDistanceConverter distanceConverter = null,
			IRouteManagerFactory routeManagerFactory = null,
			IMainServiceLocator mainServiceLocator = null,
			IAnswersStorage answersStorage = null,
			IDrivingService drivingService = null)
		{
			RouteDescription = routeDescription;
			distanceConverter ??= Locator.Current.GetService<IDistanceConverter>();
			routeManagerFactory ??= Locator.Current.GetService<IRouteManagerFactory>();
			mainServiceLocator ??= Locator.Current.GetService<IMainServiceLocator>();
			// mainServiceLocator must resolve to a non-null instance here, or construction fails
			// with a NullReferenceException.
			MainLogoutService = mainServiceLocator.LogoutService;
			answersStorage ??= Locator.Current.GetService<IAnswersStorage>();
			drivingService ??= Locator.Current.GetService<IDrivingService>();

			VehicleType = RouteDescription.VehicleType;
			RouteName = RouteDescription.Name;
			// These values come from the passed description so the page has content before the
			// route stream emits; activation bindings overwrite them later.
			Duration = CreateDuration(RouteDescription);
			TotalDistanceKm = distanceConverter.ToStringKm(RouteDescription.TotalDistanceMeters);
			Status = RouteDescription.Status;
			StartContinueDrivingButtonText = CreateStartContinueText(Status);
			RouteInProgressInteraction = new Interaction<Alert, RouteInProgressAction>(RxApp.MainThreadScheduler);
			navigationService ??= Locator.Current.GetService<INavigationService>();
			pageViewModelInitializer ??= Locator.Current.GetService<ILogoutPageViewModelInitializer>();

			_navigate = new Subject<INavigationArgs>();
			Navigate = _navigate.AsObservable();
			// Navigates to the stops page for this route and emits StopsArgs with the same route
			// and company ids.
			OpenRouteManagementCommand =
				ReactiveCommand.CreateFromObservable(
					() => navigationService
						.Navigate(new StopsViewModel(RouteDescription.Id, RouteDescription.CompanyId, null, null, null, null, null, null))
						.Select(_ => new StopsArgs(RouteDescription.Id, RouteDescription.CompanyId))
						.Delay(RouteManagementCommandDelay));

			// Every route stream and driving state below comes from this manager, keyed by route
			// id and company id.
			RouteManager = routeManagerFactory.Create(RouteDescription.Id, RouteDescription.CompanyId);

			RouteManager.IsDriving
				.ObserveOn(RxApp.MainThreadScheduler)
				.BindTo(this, x => x.IsDriving);

			// Reads IsDriving once per execution. If already driving it just continues; otherwise
			// it waits for the first non-null route and the current driving route. The command can
			// execute only once StopDetailsViewModel has been set by the activation bindings and
			// Status is not Completed.
			StartContinueDrivingCommand = ReactiveCommand.CreateFromObservable(
				() => RouteManager.IsDriving
						.Take(1)
						.SelectMany(isDriving => isDriving
							? Observable
								.Return<INavigationArgs>(new RouteItemDetailsArgs(RouteDescription.Id, RouteDescription.CompanyId))
								.Do(_ => LoggingService?.Information("Continue driving"))
							: ObservableEx
								.CombineLatest(
									RouteManager.Route.Where(route => route != null).Take(1),
									drivingService.Route.Take(1))
								.SelectMany(
									tuple =>
									{
										var (route, driving) = tuple;

										// No route driving, or this same route (same Id and
										// CompanyId) driving, lets start proceed; any other route
										// throws, which surfaces through ThrownExceptions and
										// HandleStartException.
										if (driving != null)
										{
											if (route.RouteDescription.Id != driving.RouteDescription.Id ||
											    route.RouteDescription.CompanyId != driving.RouteDescription.CompanyId)
											{
												throw new RouteInProgressException(
													"Another route is already in progress",
													driving.RouteDescription);
											}
										}

										// false is passed because this branch only runs when
										// IsDriving was false.
										var requiredSurveyId = GetRequiredSurvey(route, false);

										// With a pending survey, driving is not started here; the
										// SurveyArgs lead to a survey whose stored answers
										// ProcessSurveyResult later uses to start driving.
										if (requiredSurveyId != null && route.SurveyStartLocation != null)
										{
											return Observable
												.Return<INavigationArgs>(new SurveyArgs(
													RouteDescription.Id,
													RouteDescription.CompanyId,
													requiredSurveyId,
													RouteDescription.Id,
													StartLocationContext.FromStartLocation(RouteDescription.Id,
														RouteDescription.CompanyId, route.SurveyStartLocation)))
												.Do(_ => LoggingService?.Information("Start with survey"));
										}

										return RouteManager
											.StartDriving()
											.Do(_ => LoggingService?.Information("Start driving"))
											.Select(_ => new RouteItemDetailsArgs(RouteDescription.Id, RouteDescription.CompanyId));
									})),
				this.WhenAnyValue(
						x => x.StopDetailsViewModel,
						x => x.Status,
						(stopDetailsViewModel, routeStatus) => stopDetailsViewModel != null &&
						                                       routeStatus != RouteStatus.Completed)
					.ObserveOn(RxApp.MainThreadScheduler));

			// The initializer runs on the task pool and MapService is set on the main thread.
			// PublishLast with PermanentConnect runs this chain once, at construction, whether or
			// not anyone subscribes.
			_creationInit = pageViewModelInitializer.InitAsync(this, RxApp.TaskpoolScheduler)
				.Select(_ =>
				{
					LoggingService.Information("Initializing dependencies");

					// Resolved only after the initializer finishes; mapUpdater is captured later
					// by the binding that computes map points.
					mapUpdater ??= Locator.Current.GetService<IRoutePreparationMapUpdater>();
					mapService ??= Locator.Current.GetService<IMapService>();
					return mapService;
				})
				.ObserveOn(RxApp.MainThreadScheduler)
				.Do(map => MapService = map)
				.ObserveOn(RxApp.TaskpoolScheduler)
				.Do(
					map =>
					{
						// Subscribed once, inside the published chain, so each start failure is
						// handled a single time.
						StartContinueDrivingCommand
							.ThrownExceptions
							.SelectMany(HandleStartException)
							.Subscribe();

						// Keeps the button caption in step with Status after the initial value set
						// in the constructor.
						this.WhenAnyValue(x => x.Status)
							.ObserveOn(RxApp.MainThreadScheduler)
							.Select(CreateStartContinueText)
							.BindTo(this, x => x.StartContinueDrivingButtonText);
					})
				.PublishLast()
				.PermanentConnect();

			this.WhenActivated(disposables =>
			{
				// Picks up stored survey answers whose CallerId matches this route, starts driving
				// with them, and deletes the stored answers even when starting failed (the error
				// maps to null args). Only non-null args are navigated to. ShowActivity is reset
				// when the subscription ends or is disposed.
				answersStorage.Get()
					.Where(answers => answers != null && answers.CallerId == RouteDescription.Id)
					.ObserveOn(RxApp.MainThreadScheduler)
					.Do(d => ShowActivity = true)
					.ObserveOn(RxApp.TaskpoolScheduler)
					.SelectMany(answers => ProcessSurveyResult(answers.SurveyId, answers.Value))
					.Catch<INavigationArgs, Exception>(e => HandleStartException(e).Select(_ => (INavigationArgs) null))
					.SelectMany(args => answersStorage.Delete().Select(_ => args))
					.Where(args => args != null)
					.Do(args => { _navigate.OnNext(args); })
					.ObserveOn(RxApp.MainThreadScheduler)
					.Finally(() => ShowActivity = false)
					.Subscribe()
					.DisposeWith(disposables);

				// Activity is shown while RouteName is still null or while the start command is
				// executing.
				this
					.WhenAnyValue(x => x.RouteName)
					.Select(routeName => routeName != null)
					.CombineLatest(
						this.WhenAnyObservable(x => x.StartContinueDrivingCommand.IsExecuting),
						(hasRouteName, startingOrStopping) => !hasRouteName || startingOrStopping)
					.ObserveOn(RxApp.MainThreadScheduler)
					.Do(showActivity => ShowActivity = showActivity)
					.Subscribe()
					.DisposeWith(disposables);

				// Because _creationInit replays its value, each activation after initialization
				// wires these bindings right away; they are disposed with the activation.
				_creationInit
					.ObserveOn(RxApp.TaskpoolScheduler)
					.Do(d =>
					{
						RouteManager.Route
							.Where(x => x != null)
							.Select(x => x.RouteDescription.VehicleType)
							.DistinctUntilChanged()
							.ObserveOn(RxApp.MainThreadScheduler)
							.BindTo(this, x => x.VehicleType)
							.DisposeWith(disposables);

						RouteManager.Route
							.Where(x => x != null)
							.Select(x => x.RouteDescription.Name)
							.DistinctUntilChanged()
							.ObserveOn(RxApp.MainThreadScheduler)
							.BindTo(this, x => x.RouteName)
							.DisposeWith(disposables);

						RouteManager.Route
							.Where(x => x != null)
							.Select(x => x.RouteDescription)
							.Select(CreateDuration)
							.DistinctUntilChanged()
							.ObserveOn(RxApp.MainThreadScheduler)
							.BindTo(this, x => x.Duration)
							.DisposeWith(disposables);

						// Recomputes map points from the current MapService for every non-null
						// route emission.
						RouteManager.Route
							.Where(route => route != null)
							.ObserveOn(RxApp.MainThreadScheduler)
							.Select(route => mapUpdater.Update(MapService, route))
							.Do(points => MapPoints = points)
							.Subscribe()
							.DisposeWith(disposables);

						// Status is derived as follows: IsDriving true gives Driving; otherwise a
						// Completed route gives Completed; a Driving route with at least one
						// completed stop (e.g. 2) stays Driving; a Driving route with 0 completed
						// stops, or any other status, gives Available.
						RouteManager.Route
							.Where(route => route != null)
							.Select(route => (status: route.RouteDescription.Status,
								completed: route.Items.Count(stop => stop.Completed)))
							.CombineLatest(
								RouteManager.IsDriving,
								(tuple, isDriving) =>
									isDriving
										? RouteStatus.Driving
										: tuple.status == RouteStatus.Completed
											? RouteStatus.Completed
											: tuple.status == RouteStatus.Driving && tuple.completed > 0
												? RouteStatus.Driving
												: RouteStatus.Available)
							.DistinctUntilChanged()
							.ObserveOn(RxApp.MainThreadScheduler)
							.BindTo(this, x => x.Status)
							.DisposeWith(disposables);

						// Stop count is formatted with the current culture, e.g. 12 becomes "12".
						RouteManager.Route
							.Where(route => route != null)
							.Select(route => route.Items.Count)
							.DistinctUntilChanged()
							.ObserveOn(RxApp.MainThreadScheduler)
							.Do(count => TotalStops = count.ToString(CultureInfo.CurrentCulture))
							.Subscribe()
							.DisposeWith(disposables);

						RouteManager.Route
							.Where(route => route != null)
							.Select(route => route.RouteDescription.TotalDistanceMeters)
							.DistinctUntilChanged()
							.ObserveOn(RxApp.MainThreadScheduler)
							.Do(meters => TotalDistanceKm = distanceConverter.ToStringKm(meters))
							.Subscribe()
							.DisposeWith(disposables);

						// A new details view model is created on each non-null route; setting it
						// is what enables StartContinueDrivingCommand.
						RouteManager.Route
							.Where(route => route != null)
							.Select(
								route =>
									new RouteItemDetailsViewModel(
										route.RouteDescription.Id,
										route.RouteDescription.CompanyId
									))
							.ObserveOn(RxApp.MainThreadScheduler)
							.Do(routeDetails => StopDetailsViewModel = routeDetails)
							.Subscribe()
							.DisposeWith(disposables);
					})
					.Subscribe()
					.DisposeWith(disposables);
			});
		}


		#endregion

		#region public methods

		/// <summary>
		/// After initialization, looks at the first non-null route and emits args for the first
		/// Stop that is arrived but not completed, or null if there is none. Each call builds a new
		/// sequence that connects immediately and replays its single result.
		/// </summary>
		public IObservable<INavigationArgs> Init()
			=> _creationInit
				.SelectMany(_ =>
					RouteManager.Route
						.Where(route => route != null)
						.Take(1)
						.Select(route => (route, firstArrivedAndNotCompletedItem: route.Items.FirstOrDefault(
							item =>
								item is Stop stop &&
								stop.Arrived &&
								!item.Completed)))
						.Select(pair =>
							pair.firstArrivedAndNotCompletedItem == null
								? null
								: new RouteItemDetailsArgs(
									pair.route.RouteDescription.Id,
									pair.route.RouteDescription.CompanyId,
									pair.firstArrivedAndNotCompletedItem.Id)))
				.PublishLast()
				.PermanentConnect();

		#endregion

		#region private methods

		/// <summary>
		/// A RouteInProgressException asks the user through RouteInProgressInteraction; with no
		/// registered handler the unhandled-interaction error is treated as Cancel. Open navigates,
		/// on the main thread, to the preparation page of the route already being driven.
		/// </summary>
		private IObservable<Unit> HandleStartException(Exception e)
		{
			if (e is RouteInProgressException ex)
			{
				return RouteInProgressInteraction
					.Handle(
						new Alert(
							AppResources.RoutePreparationRouteInProgressTitle,
							AppResources.RoutePreparationRouteInProgressMessage,
							AppResources.RoutePreparationRouteInProgressNavigate,
							AppResources.RoutePreparationRouteInProgressCancel))
					.Catch(
						(UnhandledInteractionException<Alert, RouteInProgressAction> _) =>
							Observable.Return(RouteInProgressAction.Cancel))
					.SelectMany(
						(RouteInProgressAction result) =>
						{
							switch (result)
							{
								case RouteInProgressAction.Cancel:
									return Observable.Return(Unit.Default);
								case RouteInProgressAction.Open:
									return Observable
										.Start(
											() => _navigate.OnNext(new RoutePreparationArgs(ex.RouteDescription)),
											RxApp.MainThreadScheduler);
								default: throw new ArgumentOutOfRangeException(nameof(result), result, null);
							}
						})
					.Select(_ => Unit.Default);
			}

			// Any other error is logged and passed to ExceptionService; returning a single Unit
			// lets callers' SelectMany and Catch chains continue.
			LoggingService.Information("Failed to start/continue driving");
			ExceptionService.Handle(e);
			return Observable.Return(Unit.Default);
		}

		/// <summary>
		/// Converts both UTC times to local time, e.g. 06:00 to 14:30 UTC at UTC+1 gives "07:00 -
		/// 15:30".
		/// </summary>
		private static string CreateDuration(RouteDescription description)
		{
			return
				$"{description.StartTimeUtc.ToLocalTime():HH:mm} - {description.EndTimeUtc.ToLocalTime():HH:mm}";
		}

		/// <summary>
		/// Returns the start-location survey id only when not driving, a survey id is set, and no
		/// route item is completed; otherwise null.
		/// </summary>
		private static string GetRequiredSurvey(Route route, bool isDriving)
		{
			var surveyId = route.SurveyStartLocation?.SurveyId;
			var completed = route.Items.Any(item => item.Completed);
			if (!isDriving && surveyId != null && !completed)
			{
				return surveyId;
			}

			return null;
		}

		/// <summary>
		/// Maps each of the three statuses to its button caption; any other value throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		private static string CreateStartContinueText(RouteStatus status)
		{
			switch (status)
			{
				case RouteStatus.Available:
					return AppResources.RoutePreparationStartDrivingButtonTitle;
				case RouteStatus.Driving:
					return AppResources.RoutePreparationContinueDrivingButtonTitle;
				case RouteStatus.Completed:
					return AppResources.RoutePreparationFinishedDrivingButtonTitle;
				default:
					throw new ArgumentOutOfRangeException(nameof(status), status, null);
			}
		}

		/// <summary>
		/// Waits for the first non-null route, then starts driving with the survey id and answers.
		/// The result is connected immediately, so driving starts even before a subscriber arrives.
		/// </summary>
		private IObservable<INavigationArgs> ProcessSurveyResult(
			string surveyId,
			IReadOnlyCollection<Answer> answers)
		{
			return RouteManager.Route
				.Where(route => route != null)
				.Take(1)
				.SelectMany(d => 
					RouteManager.StartDriving(surveyId, answers)
						.Do(_ => LoggingService?.Information("Start driving"))
						.Select(_ => new RouteItemDetailsArgs(RouteDescription.Id, RouteDescription.CompanyId)))
				.PublishLast()
				.PermanentConnect();
		}

		#endregion

		#region public properties

		public IObservable<INavigationArgs> Navigate { get; }

		public RouteDescription RouteDescription { get; }

		private IRouteManager RouteManager { get; set; }

		[Reactive] public bool ShowActivity { get; private set; }

		[Reactive] public IMapService MapService { get; private set; }

		[Reactive] public string RouteName { get; private set; }

		[Reactive] public string Duration { get; private set; }

		/// <summary>
		/// Nullable; stays null until the route manager's IsDriving stream first emits.
		/// </summary>
		[Reactive] public bool? IsDriving { get; set; }

		[Reactive] public RouteStatus Status { get; private set; }

		[Reactive] public string StartContinueDrivingButtonText { get; private set; }

		[Reactive] public VehicleType VehicleType { get; private set; }

		[Reactive] public string TotalStops { get; set; }

		[Reactive] public string TotalDistanceKm { get; set; }

		[Reactive] public List<global::Courier.Services.Map.Point> MapPoints { get; private set; }

		/// <summary>
		/// Private; used only to enable StartContinueDrivingCommand.
		/// </summary>
		[Reactive] private RouteItemDetailsViewModel StopDetailsViewModel { get; set; }

		#endregion

		#region public commands

		public ReactiveCommand<Unit, INavigationArgs> StartContinueDrivingCommand { get; }

		public ReactiveCommand<Unit, StopsArgs> OpenRouteManagementCommand { get; }

		/// <summary>
		/// Created on the main thread scheduler; a view must register a handler to answer Open or
		/// Cancel.
		/// </summary>
		public Interaction<Alert, RouteInProgressAction> RouteInProgressInteraction { get; }

		[Reactive] public ILoggingService LoggingService { get; set; }

		[Reactive] public IExceptionService ExceptionService { get; set; }

		[Reactive] public ILogoutService LogoutService { get; set; }

		#endregion

		#region logout

		/// <summary>
		/// Taken from the main service locator in the constructor, apart from the LogoutService
		/// property.
		/// </summary>
		public ILogoutService MainLogoutService { get; set; }

		#endregion
	}
}
