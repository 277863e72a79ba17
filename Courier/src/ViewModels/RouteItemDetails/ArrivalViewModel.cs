/*
 * Backs the arrival screen for one stop of a route. Once the page initializer finishes, it takes
 * the first non-null route from the route manager, converts it into parameters for this stop, and
 * fills the screen's properties and unit list from the stop's first assignment. Completing the
 * stop either finishes that assignment through the route manager and the completion service, or,
 * when the assignment has a survey, returns survey navigation args. The survey's answers later
 * come back through the answers storage, complete the assignment and are pushed out through
 * Navigate. When the stop cannot be converted, activation runs the back-to-driving command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Courier.Exceptions;
using Courier.Factory.Interfaces;
using Courier.Factory.Service.Interfaces;
using Courier.Models;
using Courier.Models.Navigation;
using Courier.Models.Navigation.Interfaces;
using Courier.Models.Survey;
using Courier.Models.Survey.Answer;
using Courier.Resources;
using Courier.Services.Interfaces;
using Courier.Services.RouteServices.Interfaces;
using Courier.Services.StopCompletion.Interfaces;
using Courier.Storage.Interfaces;
using Courier.ViewModels.Initializers.Interfaces;
using Courier.ViewModels.Interfaces;
using Courier.ViewModels.Survey;
using DynamicData;
using DynamicData.Binding;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using EvriNor.Mobile.Core.Extensions;
using EvriNor.Mobile.Core.Models;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using EvriNor.Mobile.Core.ViewModels;
using EvriNor.Mobile.Core.ViewModels.Interfaces;
using Splat;

namespace Courier.ViewModels.RouteItemDetails
{
    public class ArrivalViewModel : BaseViewModel, IPageViewModel, ILoggingViewModel, IExceptionHandlingViewModel, IActivatableViewModel
    {
        /// <summary>
        /// Holds one UnitViewModel per unit of the first assignment; it is filled once, after the
        /// stop parameters arrive.
        /// </summary>
        private readonly ISourceList<UnitViewModel> _unitViewModels = new SourceList<UnitViewModel>();

        private readonly ICompletionCommandService _completionCommandService;

        private readonly IRouteManager _routeManager;

        public string RouteId { get; }

        public string CompanyId { get; }

        public string StopId { get; }

        public bool IsForDriving { get; }

        [Reactive]
        public LocationRouteItemParameters StopParameters { get; private set; }

        [Reactive]
        public bool HasSurvey { get; private set; }

        [Reactive]
        public bool HasAlcohol { get; private set; }

        [Reactive]
        public string AssignmentTypeText { get; private set; }

        [Reactive]
        public string OnSiteInstructions { get; private set; }

        [Reactive]
        public string ReceiverName { get; private set; }

        [Reactive]
        public string PhoneNumber { get; private set; }

        [Reactive]
        public string CompleteStopText { get; private set; }

        [Reactive]
        public bool Completed { get; private set; }

        [Reactive]
        public bool CanCompleteStop { get; private set; }

        [Reactive]
        public bool BackingToDriving { get; private set; }

        public IObservable<IChangeSet<UnitViewModel>> UnitViewModels { get; }

        /// <summary>
        /// Sums the Amount of all current units on every change, so units of 2 and 3.5 give 5.5.
        /// Each read of the property builds a new pipeline, and Publish/RefCount shares it only
        /// among the subscribers of that returned instance.
        /// </summary>
        public IObservable<double> UnitsCount => UnitViewModels.ToCollection()
            .Select(units => units.Sum(unit => unit.Amount))
            .Publish()
            .RefCount();

        /// <summary>
        /// Placeholder until the stop loads: its can-execute is fixed at false and it yields null.
        /// The real command replaces it only when the stop parameters are not null.
        /// </summary>
        [Reactive]
        public ReactiveCommand<Unit, INavigationArgs> CompleteStopCommand { get; private set; } = ReactiveCommand.Create(() => (INavigationArgs) null, Observable.Return(false));

        /// <summary>
        /// Placeholder that does nothing but return Unit. It is replaced by the route-manager
        /// version on the main thread as soon as creation emits, even when the stop could not be
        /// converted.
        /// </summary>
        [Reactive]
        public ReactiveCommand<Unit, Unit> BackToDrivingCommand { get; private set; } = ReactiveCommand.Create(() => Unit.Default);

        /// <summary>
        /// Emits navigation args produced by completing the stop with stored survey answers. Args
        /// from CompleteStopCommand go to that command's own subscribers instead.
        /// </summary>
        public IObservable<INavigationArgs> Navigate { get; }

        public ArrivalViewModel(
            string routeId,
            string companyId,
            string stopId,
            bool isForDriving,
            IPageViewModelInitializer pageViewModelInitializer = null,
            IRouteManagerFactory routeManagerFactory = null,
            IMainServiceLocator mainServiceLocator = null,
            IRouteItemParametersFactory routeItemParametersFactory = null,
            ICompletionCommandService completionCommandService = null,
            IAnswersStorage answersStorage = null,
            ICallService callService = null)
        {
            RouteId = routeId;
            CompanyId = companyId;
            StopId = stopId;
            IsForDriving = isForDriving;

            var navigate = new Subject<INavigationArgs>();
            Navigate = navigate.AsObservable();

            // Each dependency is resolved from the Splat locator only when the caller passed none,
            // so tests can inject their own.
            routeManagerFactory ??= Locator.Current.GetService<IRouteManagerFactory>();
            mainServiceLocator ??= Locator.Current.GetService<IMainServiceLocator>();
            routeItemParametersFactory ??= Locator.Current.GetService<IRouteItemParametersFactory>();
            answersStorage ??= Locator.Current.GetService<IAnswersStorage>();
            callService ??= Locator.Current.GetService<ICallService>();

            _completionCommandService = completionCommandService ?? Locator.Current.GetService<ICompletionCommandService>();

            Confirmation = mainServiceLocator.Interaction;

            // DisposeMany disposes each unit view model when it is removed from the list or when
            // the subscription ends.
            UnitViewModels = _unitViewModels.Connect()
                .DisposeMany();

            // Dialing is enabled only while PhoneNumber holds non-whitespace text, which is set
            // from the first assignment.
            CallCommand = ReactiveCommand.Create(
                () => callService.Dial(PhoneNumber),
                this.WhenAnyValue(x => x.PhoneNumber)
                    .Select(phoneNumber => !string.IsNullOrWhiteSpace(phoneNumber))
                    .ObserveOn(RxApp.MainThreadScheduler));

            _routeManager = routeManagerFactory.Create(RouteId, CompanyId);

            // PublishLast with PermanentConnect starts this chain at once, runs it a single time
            // and replays its last value to every later subscriber. Each activation therefore sees
            // the result without reloading the route. A RouteConversionException becomes a null
            // value instead of an error.
            var creation = (pageViewModelInitializer ?? Locator.Current.GetService<IPageViewModelInitializer>())
                .InitAsync(this, RxApp.TaskpoolScheduler)
                .SelectMany(
                    _ => _routeManager.Route
                        .Where(route => route != null)
                        .Take(1)
                        .Select(route => (LocationRouteItemParameters) routeItemParametersFactory.ToRouteItemParameters(StopId, route, IsForDriving))
                        .Catch<LocationRouteItemParameters, RouteConversionException>(exception => Observable.Return((StopParameters) null)))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(
                    stopParameters =>
                    {
                        // Going back to driving is blocked while CompleteStopCommand runs.
                        // WhenAnyObservable follows the property, so it also picks up the command
                        // that replaces the placeholder.
                        var backToDrivingCommand = ReactiveCommand.CreateFromObservable(
                            () => _routeManager.BackToDriving(StopId)
                                .Select(_ => Unit.Default),
                            this.WhenAnyObservable(x => x.CompleteStopCommand.IsExecuting)
                                .Select(completing => !completing)
                                .ObserveOn(RxApp.MainThreadScheduler));

                        // BackingToDriving mirrors the command's execution state and feeds
                        // canCompleteStop below, so the stop can't be completed while backing to
                        // driving.
                        backToDrivingCommand
                            .IsExecuting
                            .ObserveOn(RxApp.MainThreadScheduler)
                            .BindTo(this, x => x.BackingToDriving);

                        backToDrivingCommand
                            .ThrownExceptions
                            .ObserveOn(RxApp.MainThreadScheduler)
                            .Do(e => ExceptionService.Handle(e))
                            .Subscribe();

                        // Assigned before the null check so that a stop that failed to convert
                        // still gets a working command for the activation logic to run.
                        BackToDrivingCommand = backToDrivingCommand;

                        if (stopParameters == null)
                        {
                            return;
                        }

                        StopParameters = stopParameters;

                        // Only the first assignment is shown and completed. With no assignment the
                        // id becomes empty, units stay empty and the flags fall back to false or
                        // null.
                        var assignment = StopParameters.Assignments.FirstOrDefault();

                        var firstAssignmentId = assignment?.Id ?? string.Empty;

                        var units = assignment?.Units;

                        if (units != null)
                        {
                            _unitViewModels.AddRange(units.Select(unit => new UnitViewModel(unit.Name, unit.Amount)));
                        }

                        var surveyId = assignment?.SurveyId;
                        // The survey is looked up by the assignment's survey id; HasSurvey
                        // switches the complete button to the survey path.
                        var survey = surveyId != null ? StopParameters.Surveys[surveyId] : null;

                        HasSurvey = survey != null;
                        HasAlcohol = assignment?.HasAlcohol ?? false;
                        OnSiteInstructions = assignment?.OnSiteInstructions;
                        ReceiverName = assignment?.ReceiverName;
                        PhoneNumber = assignment?.PhoneNumber;
                        Completed = StopParameters.Completed;
                        // Sets the initial value directly; the binding below keeps it current
                        // after Completed or BackingToDriving change.
                        CanCompleteStop = !Completed;
                        SetCompleteStopText(StopParameters, HasSurvey);
                        // A stop without an assignment is labelled as a pickup.
                        SetAssignmentTypeText(assignment?.Type ?? AssignmentType.Pickup);

                        var canCompleteStop = this.WhenAnyValue(
                            x => x.Completed,
                            x => x.BackingToDriving,
                            (completed, backingToDriving) => !completed && !backingToDriving)
                            .ObserveOn(RxApp.MainThreadScheduler);

                        canCompleteStop.BindTo(this, x => x.CanCompleteStop);

                        // Without a survey the command completes the assignment and yields the
                        // completion service's navigation args. With a survey it only yields
                        // SurveyArgs, and completion waits for the stored answers.
                        CompleteStopCommand = ReactiveCommand.CreateFromObservable(
                            () => !HasSurvey
                                ? CompleteAssignment(firstAssignmentId, StopParameters, _routeManager)
                                : Observable.Return(new SurveyArgs(RouteId, CompanyId, surveyId, StopId, RouteItemContext.FromParameters(StopParameters))),
                            canCompleteStop);

                        // Errors from completion are handed to the exception service so they don't
                        // end the command's pipelines.
                        CompleteStopCommand
                            .ThrownExceptions
                            .Do(e => ExceptionService?.Handle(e))
                            .Subscribe();
                    })
                    .PublishLast()
                    .PermanentConnect();

            // Each activation subscribes again; the creation result is replayed, and the answers
            // subscription is rebuilt and disposed with the activation.
            this.WhenActivated(disposables =>
            {
                creation
                    .Do(stopParameters =>
                    {
                        // Reads the property, not the emitted value. It stays null only when
                        // conversion failed, and then the screen leaves for driving mode right
                        // away.
                        if (StopParameters == null)
                        {
                            BackToDrivingCommand.Execute().Subscribe();
                        }
                    })
                    .Subscribe()
                    .DisposeWith(disposables);

                // Only answers addressed to this stop are used. Any error is reported and turned
                // into null, which ends the sequence. The stored answers are then deleted even
                // when the result is null, and only non-null args are navigated to.
                answersStorage.Get()
                    .Where(answers => answers != null && answers.CallerId == stopId)
                    .SelectMany(answers => ProcessSurveyResult(answers.SurveyId, answers.Value))
                    .Catch<INavigationArgs, Exception>(
                        e =>
                        {
                            ExceptionService?.Handle(e);
                            return Observable.Return((INavigationArgs) null);
                        })
                    .SelectMany(
                        args =>
                            answersStorage.Delete()
                                .Select(_ => args))
                    .Where(args => args != null)
                    .Do(args => navigate.OnNext(args))
                    .Subscribe()
                    .DisposeWith(disposables);
            });
        }

        /// <summary>
        /// Waits until the stop parameters are loaded, then completes their first assignment with
        /// the survey's answers. PublishLast with PermanentConnect makes the completion run once,
        /// even without a subscriber, and replays its result.
        /// </summary>
        private IObservable<INavigationArgs> ProcessSurveyResult(string surveyId, IReadOnlyCollection<Answer> answers)
        {
            return this.WhenAnyValue(x => x.StopParameters)
                .Where(stopParameters => stopParameters != null)
                .Take(1)
                .SelectMany(
                    stopParameters =>
                    {
                        var assignment = stopParameters.Assignments.FirstOrDefault();

                        var firstAssignmentId = assignment?.Id ?? string.Empty;

                        return CompleteAssignment(firstAssignmentId, stopParameters, _routeManager, surveyId, answers);
                    })
                .PublishLast()
                .PermanentConnect();
        }

        /// <summary>
        /// Marks the route item's assignment complete through the route manager and sets Completed
        /// on the main thread. That disables CompleteStopCommand through canCompleteStop. It then
        /// asks the completion service for the navigation args, passing the item's driving, next
        /// and last flags.
        /// </summary>
        private IObservable<INavigationArgs> CompleteAssignment(
            string assignmentId,
            LocationRouteItemParameters routeItemParameters,
            IRouteManager routeManager,
            string surveyId = null,
            IReadOnlyCollection<Answer> answers = null)
        {
            return routeManager.CompleteAssignment(routeItemParameters.Id, assignmentId, surveyId, answers)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(_ => Completed = true)
                .SelectMany(
                    _ => _completionCommandService.HandleStopCompletion(
                        routeItemParameters.RouteId,
                        routeItemParameters.CompanyId,
                        routeItemParameters.IsForDriving,
                        routeItemParameters.IsNext,
                        routeItemParameters.IsLast));
        }

        public ReactiveCommand<Unit, Unit> CallCommand { get; }

        /// <summary>
        /// Picks the button text by priority: a survey wins, then a stop not for driving, then
        /// last, then second-to-last, then the default. A last driving stop with a survey still
        /// shows the survey text.
        /// </summary>
        private void SetCompleteStopText(LocationRouteItemParameters routeItemParameters, bool hasSurvey)
        {
            if (hasSurvey)
            {
                CompleteStopText = AppResources.StopDetailsCompleteStopButtonTextSurvey;
                return;
            }

            if (routeItemParameters.IsForDriving)
            {
                if (routeItemParameters.IsLast)
                {
                    CompleteStopText = AppResources.StopDetailsCompleteStopButtonTextLast;
                    return;
                }

                if (routeItemParameters.IsSecondToLast)
                {
                    CompleteStopText = AppResources.StopDetailsCompleteStopButtonTextSecondToLast;
                    return;
                }

                CompleteStopText = AppResources.StopDetailsCompleteStopButtonText;
                return;
            }

            CompleteStopText = AppResources.StopDetailsCompleteStopButtonTextNotForDriving;
        }

        /// <summary>
        /// Maps the assignment type to its label. Any value not listed throws
        /// ArgumentOutOfRangeException inside the creation callback.
        /// </summary>
        private void SetAssignmentTypeText(AssignmentType assignmentType)
        {
            AssignmentTypeText = assignmentType switch
            {
                AssignmentType.Pickup => AppResources.ArrivalAssignmentTypePickup,
                AssignmentType.Delivery => AppResources.ArrivalAssignmentTypeDelivery,
                AssignmentType.Pause => AppResources.ArrivalAssignmentTypePause,
                AssignmentType.Recharge => AppResources.ArrivalAssignmentTypeRecharge,
                AssignmentType.Scan => AppResources.ArrivalAssignmentTypeRecharge,
                _ => throw new ArgumentOutOfRangeException(nameof(assignmentType), assignmentType, null),
            };
        }

        /// <summary>
        /// Comes from the main service locator and is not used elsewhere in this class.
        /// </summary>
        public Interaction<Alert, bool> Confirmation { get; }
        public ILoggingService LoggingService { get; set; }
        public IExceptionService ExceptionService { get; set; }
    }
}
