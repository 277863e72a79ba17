/*
 * Builds the arrival screen for a grouped stop, where every assignment at one location is
 * completed with a single action. The constructor waits for page initialization and then creates
 * the route manager. It converts the first non-null route into stop parameters and, on the main
 * thread, builds the back and complete commands, the item rows and the button text. That setup is
 * published once and kept connected, so activation and completion both reuse its single result
 * rather than repeating it. If the stop cannot be converted, activation sends the user back to
 * driving.
 */
using Courier.Converters.Interfaces;
using Courier.Exceptions;
using Courier.Factory.Interfaces;
using Courier.Factory.Service.Interfaces;
using Courier.Models;
using Courier.Models.Navigation;
using Courier.Models.Navigation.Interfaces;
using Courier.Resources;
using Courier.Services.RouteServices.Interfaces;
using Courier.Services.StopCompletion.Interfaces;
using Courier.ViewModels.Initializers.Interfaces;
using Courier.ViewModels.Interfaces;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using EvriNor.Mobile.Core.Extensions;
using EvriNor.Mobile.Core.Models;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using EvriNor.Mobile.Core.ViewModels.Interfaces;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace Courier.ViewModels.RouteItemDetails
{
    public class GroupArrivalViewModel : BaseViewModel, IPageViewModel
    {
        /// <summary>
        /// Replays the one-time setup result; anything that needs _routeManager must wait on it
        /// first.
        /// </summary>
        readonly IObservable<Unit> _creation;
        readonly ICompletionCommandService _completionCommandService;

        /// <summary>
        /// Stays null until the first Do step of the setup pipeline has run.
        /// </summary>
        IRouteManager _routeManager;

        public GroupArrivalViewModel(
            string routeId,
            string companyId,
            string stopId,
            bool isForDriving,
            IPageViewModelInitializer pageViewModelInitializer = null,
            IAddressConverter addressConverter = null,
            IRouteManagerFactory routeManagerFactory = null,
            IMainServiceLocator mainServiceLocator = null,
            IRouteItemParametersFactory routeItemParametersFactory = null,
            ICompletionCommandService completionCommandService = null)
        {
            RouteId = routeId;
            CompanyId = companyId;
            StopId = stopId;
            IsForDriving = isForDriving;

            // Services passed in take precedence; any left null are resolved from Splat's locator.
            addressConverter ??= Locator.Current.GetService<IAddressConverter>();
            routeManagerFactory ??= Locator.Current.GetService<IRouteManagerFactory>();
            mainServiceLocator ??= Locator.Current.GetService<IMainServiceLocator>();
            routeItemParametersFactory ??= Locator.Current.GetService<IRouteItemParametersFactory>();
            _completionCommandService = completionCommandService ?? Locator.Current.GetService<ICompletionCommandService>();

            pageViewModelInitializer ??= Locator.Current.GetService<IPageViewModelInitializer>();

            Confirmation = mainServiceLocator.Interaction;

            _creation = pageViewModelInitializer.InitAsync(this, RxApp.TaskpoolScheduler)
                .Do(_ =>
                {
                    // Next, a RouteConversionException from the conversion is turned into a null
                    // result rather than an error, and later steps read null as "no stop to show".
                    _routeManager = routeManagerFactory.Create(RouteId, CompanyId);
                })
                .SelectMany(_ => _routeManager.Route
                    .Where(route => route != null)
                    .Take(1)
                    .Select(route => (LocationRouteItemParameters)routeItemParametersFactory.ToRouteItemParameters(StopId, route, IsForDriving))
                    .Catch<LocationRouteItemParameters, RouteConversionException>(_ => Observable.Return<StopParameters>(null)))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(stopParameters =>
                {
                    // Built before the null check so going back still works when the stop failed
                    // to load; disabled while a completion is running.
                    var backAction = ReactiveCommand.CreateFromObservable(
                        () => _routeManager.BackToDriving(StopId)
                        .Select(_ => Unit.Default),
                        this.WhenAnyValue(x => x.CompletingStop).Select(completingStop => !completingStop)
                        .ObserveOn(RxApp.MainThreadScheduler));

                    backAction.IsExecuting
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .BindTo(this, x => x.BackingToDriving);

                    // Subscribing to ThrownExceptions keeps ReactiveUI from treating command
                    // failures as unhandled; they go to the exception service instead.
                    backAction.ThrownExceptions
                        .Do(e => ExceptionService.Handle(e))
                        .Subscribe();

                    BackToDrivingCommand = backAction;

                    // Only a failed conversion gives null; the complete command then stays the
                    // disabled placeholder, and activation triggers the back command.
                    if (stopParameters is null)
                    {
                        return;
                    }

                    StopParameters = stopParameters;
                    // Gives CanCompleteStop a starting value; from the binding further down it
                    // follows the command's CanExecute.
                    Completed = StopParameters.Completed;
                    CanCompleteStop = !Completed;

                    // True if at least one assignment at the stop carries alcohol.
                    HasAlcohol = StopParameters.Assignments.Any(assignment => assignment.HasAlcohol);

                    SetCompleteStopText(StopParameters);

                    // One row per assignment; an assignment without an address gets null address
                    // text.
                    Items = StopParameters.Assignments
                        .Select(assignment => new GroupArrivalItemViewModel(
                            assignment.Id,
                            assignment.ReceiverName,
                            assignment.PhoneNumber,
                            assignment.Location.Address != null
                                ? addressConverter.ConvertToStringWithLinebreak(assignment.Location.Address)
                                : null,
                            false,
                            assignment.HasAlcohol))
                        .ToList();

                    // Completes every assignment at the stop in one call. Enabled only while the
                    // stop is not completed and no back navigation is running, so a successful
                    // completion, which sets Completed, disables it.
                    var command = ReactiveCommand.CreateFromObservable(
                        () => CompleteAssignment(StopParameters, StopParameters.Assignments.Select(assignment => assignment.Id).ToList()),

                        this.WhenAnyValue(x => x.Completed, x => x.BackingToDriving, (completed, backingToDriving) => !completed && !backingToDriving)
                        .ObserveOn(RxApp.MainThreadScheduler));

                    command.IsExecuting
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .BindTo(this, x => x.CompletingStop);

                    command.CanExecute.ObserveOn(RxApp.MainThreadScheduler).BindTo(this, x => x.CanCompleteStop);

                    command.ThrownExceptions
                        .Do(e => ExceptionService.Handle(e))
                        .Subscribe();

                    CompleteStopCommand = command;
                })
                .Select(_ => Unit.Default)
                .PublishLast()
                .PermanentConnect();

            // Runs on every activation, but _creation replays its stored result, so setup is not
            // repeated and the null check is simply made again.
            this.WhenActivated(disposables =>
            {
                _creation
                    .Do(_ =>
                    {
                        if (StopParameters is null)
                        {
                            BackToDrivingCommand.Execute().Subscribe();
                        }
                    })
                    .Subscribe()
                    .DisposeWith(disposables);
            });
        }

        /// <summary>
        /// Waits for setup, completes the given assignments and logs it. It then sets Completed on
        /// the main thread and asks the completion service for the next navigation. PublishLast
        /// with PermanentConnect starts the work at once and replays the navigation result to any
        /// later subscriber.
        /// </summary>
        IObservable<INavigationArgs> CompleteAssignment(LocationRouteItemParameters routeItemParameters, IReadOnlyCollection<string> assignmentIds)
        {
            return _creation
                .SelectMany(d =>
                    _routeManager.CompleteAssignments(routeItemParameters.Id, assignmentIds)
                        .Do(_ => LoggingService?.Information("Grouped stop completed"))
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .Do(_ => Completed = true)
                        .SelectMany(_ =>
                            _completionCommandService.HandleStopCompletion(
                                routeItemParameters.RouteId,
                                routeItemParameters.CompanyId,
                                routeItemParameters.IsForDriving,
                                routeItemParameters.IsNext,
                                routeItemParameters.IsLast)))
                .PublishLast()
                .PermanentConnect();
        }

        public string RouteId { get; }

        public string CompanyId { get; }

        public string StopId { get; }

        public bool IsForDriving { get; }

        [Reactive]
        public LocationRouteItemParameters StopParameters { get; private set; }

        [Reactive]
        public IReadOnlyCollection<GroupArrivalItemViewModel> Items { get; private set; }

        public Interaction<Alert, bool> Confirmation { get; }

        [Reactive]
        public bool CanCompleteStop { get; private set; }

        [Reactive]
        public bool BackingToDriving { get; private set; }

        [Reactive]
        public bool HasAlcohol { get; private set; }

        /// <summary>
        /// Private state that gates the commands: Completed disables completing, and CompletingStop
        /// disables going back.
        /// </summary>
        [Reactive]
        bool Completed { get; set; }

        [Reactive]
        bool CompletingStop { get; set; }

        [Reactive]
        public string CompleteStopText { get; private set; }

        /// <summary>
        /// Disabled placeholder returning null, so the view has a command to bind until setup
        /// replaces it.
        /// </summary>
        [Reactive]
        public ReactiveCommand<Unit, INavigationArgs> CompleteStopCommand { get; private set; } =
            ReactiveCommand.Create<Unit, INavigationArgs>(_ => null, Observable.Return(false));

        /// <summary>
        /// No-op placeholder, replaced during setup.
        /// </summary>
        [Reactive]
        public ReactiveCommand<Unit, Unit> BackToDrivingCommand { get; private set; } =
            ReactiveCommand.Create(() => Unit.Default);

        /// <summary>
        /// When driving, IsLast is checked before IsSecondToLast, so a stop with both set gets the
        /// last-stop text. When not driving, one text is used whatever the position.
        /// </summary>
        void SetCompleteStopText(LocationRouteItemParameters routeItemParameters)
        {
            if (routeItemParameters.IsForDriving)
            {
                if (routeItemParameters.IsLast)
                {
                    CompleteStopText = AppResources.StopDetailsCompleteStopButtonTextLast;
                }
                else if (routeItemParameters.IsSecondToLast)
                {
                    CompleteStopText = AppResources.StopDetailsCompleteStopButtonTextSecondToLast;
                }
                else
                {
                    CompleteStopText = AppResources.StopDetailsCompleteStopButtonText;
                }
            }
            else
            {
                CompleteStopText = AppResources.StopDetailsCompleteStopButtonTextNotForDriving;
            }
        }

        /// <summary>
        /// Called through ?., so it may be left null; ExceptionService has no such guard.
        /// </summary>
        public EvriNor.Mobile.Core.Services.Interfaces.ILoggingService LoggingService { get; set; }

        public IExceptionService ExceptionService { get; set; }
    }
}
