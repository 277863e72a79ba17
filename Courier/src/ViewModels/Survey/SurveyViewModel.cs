/*
 * Builds the page model for answering one survey taken from a route. The constructor stores the
 * ids, resolves its dependencies, runs the page initializer, waits for the first non-null route
 * and creates the survey service on the main thread, caching the outcome as a single true or
 * false. On each activation, false shows an error prompt and then navigates back. True wires the
 * service's Closed and Finished streams, and Finished also converts and saves the answers. Every
 * navigation request leaves through the Navigate observable, which is fed by one private subject.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Courier.Converters.Interfaces;
using Courier.Factory;
using Courier.Factory.Service;
using Courier.Factory.Service.Interfaces;
using Courier.Models;
using Courier.Models.Navigation;
using Courier.Models.Navigation.Interfaces;
using Courier.Models.Survey;
using Courier.Resources;
using Courier.Storage.Interfaces;
using Courier.Util;
using Courier.ViewModels.Interfaces;
using Courier.ViewModels.Initializers.Interfaces;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using EvriNor.Mobile.Core.Extensions;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using EvriNor.Mobile.Core.ViewModels.Interfaces;
using DynamicData;
using Survey.Services.Interfaces;
using Splat;
using EvriNor.Mobile.Core.Models;

namespace Courier.ViewModels.Survey
{
    /// <summary>
    /// Loads one survey from a route and closes the page on load failure, on close, or after
    /// finished answers are saved.
    /// </summary>
    public class SurveyViewModel : BaseViewModel, IPageViewModel, ILoggingViewModel, IExceptionHandlingViewModel, IActivatableViewModel
    {
        /// <summary>
        /// Owned by this page, unlike Confirmation. Handlers run on the main thread scheduler, so
        /// the prompt can be raised from the task pool pipeline below. The bool the handler returns
        /// is never read.
        /// </summary>
        public Interaction<Alert, bool> ErrorConfirmation { get; } = new Interaction<Alert, bool>(RxApp.MainThreadScheduler);

        public SurveyViewModel(string routeId, string companyId, string surveyId, string callerId,
            Models.Survey.Context context,
            IPageViewModelInitializer pageViewModelInitializer = null, ISurveyServiceFactory surveyServiceFactory = null,
            ISurveyAnswerConverter surveyAnswerConverter = null, IRouteManagerFactory routeManagerFactory = null,
            IMainServiceLocator mainServiceLocator = null, IAnswersStorage answersStorage = null)
        {
            // Set before the loading pipeline is built, because its lambdas read these properties
            // rather than the parameters.
            RouteId = routeId;
            CompanyId = companyId;
            SurveyId = surveyId;
            CallerId = callerId;
            Context = context;

            // Any dependency passed as null falls back to the service locator, so tests can inject
            // their own.
            surveyAnswerConverter ??= Locator.Current.GetService<ISurveyAnswerConverter>();
            routeManagerFactory ??= Locator.Current.GetService<IRouteManagerFactory>();
            // Unlike the other dependencies, this one is built directly when missing, with a new
            // PresentationFactory, instead of coming from the locator.
            surveyServiceFactory ??= new SurveyServiceFactory(new PresentationFactory());
            mainServiceLocator ??= Locator.Current.GetService<IMainServiceLocator>();
            answersStorage ??= Locator.Current.GetService<IAnswersStorage>();

            // Taken from the shared main service locator, so it is not specific to this page.
            Confirmation = mainServiceLocator.Interaction;

            // Kept private so that only this view model can request navigation; views see the
            // read-only Navigate stream.
            var navigate = new Subject<INavigationArgs>();
            Navigate = navigate.AsObservable();

            IPageViewModelInitializer initializer =
                pageViewModelInitializer ?? Locator.Current.GetService<IPageViewModelInitializer>();

            // Starts at construction, not activation, so loading can finish before the page shows;
            // PublishLast keeps the single result for later activations.
            var creation = initializer.InitAsync(this, RxApp.TaskpoolScheduler)
                .SelectMany(_ => routeManagerFactory.Create(RouteId, CompanyId).Route)
                .Where(route => route != null)
                .Take(1)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(route =>
                {
                    // A missing survey id or a failing service creation is caught below and
                    // becomes false, which shows the error prompt.
                    var survey = route.Surveys[SurveyId];
                    // Runs after the ObserveOn to the main thread, so the Reactive change notice
                    // fires there. If Create throws, SurveyService stays unset and creation yields
                    // false.
                    SurveyService = surveyServiceFactory.Create(survey, Context);
                    return true;
                })
                .Catch((Exception _) => Observable.Return(false))
                .PublishLast()
                .PermanentConnect();


            // Each activation subscribes again to the cached result; subscriptions made here end
            // on deactivation.
            this.WhenActivated(disposables =>
            {
                // Moves work off the main thread. The prompt still reaches its handler on the main
                // thread through ErrorConfirmation's scheduler.
                creation.ObserveOn(RxApp.TaskpoolScheduler)
                    .SelectMany(
                        hasSurvey =>
                        {
                            if (!hasSurvey)
                            {
                                // The page navigates back whatever the user answers in the prompt.
                                return ErrorConfirmation.Handle(new Alert(AppResources.SurveyErrorPopupTitle,
                                        AppResources.SurveyInitializationErrorPopupMessage,
                                        AppResources.SurveyErrorButtonText))
                                    .Do(_ => navigate.OnNext(new NavigateBack()))
                                    .Select(_ => Unit.Default);
                            }

                            // SurveyService is set before creation yields true, so it is never
                            // null on this branch.
                            SurveyService.Closed
                                .Do(_ => navigate.OnNext(new NavigateBack()))
                                .Subscribe()
                                .DisposeWith(disposables);
                            // Each finished result becomes typed answers tagged with CallerId and
                            // SurveyId, then is saved on the main thread. Navigation back happens
                            // only after a successful save.
                            SurveyService.Finished
                                .Select(surveyResult => surveyAnswerConverter.ToTypedAnswers(surveyResult.Answers))
                                .Select(answers => new Models.Answers(CallerId, SurveyId, answers))
                                .ObserveOn(RxApp.MainThreadScheduler)
                                .SelectMany(answers => answersStorage.Save(answers)
                                    .Do(_ => navigate.OnNext(new NavigateBack()))
                                    .Catch((Exception e) =>
                                    {
                                        // The Catch sits inside SelectMany, so a failed save ends
                                        // only that inner stream. Later results are still saved.
                                        // On failure the page stays open, and if ExceptionService
                                        // is unset the error is dropped.
                                        ExceptionService?.Handle(e);
                                        return Observable.Return(Unit.Default);
                                    }))
                                .Subscribe()
                                .DisposeWith(disposables);

                            // The success branch completes at once. The Closed and Finished
                            // subscriptions above live on until deactivation disposes them.
                            return Observable.Return(Unit.Default);
                        })
                    .Subscribe()
                    .DisposeWith(disposables);
            });
        }

        public string RouteId { get; }
        public string CompanyId { get; }
        public string SurveyId { get; }
        public string CallerId { get; }
        public Models.Survey.Context Context { get; }

        /// <summary>
        /// Stays null until creation succeeds. The activation code reads it only on the true
        /// branch.
        /// </summary>
        [Reactive]
        public global::Survey.Services.Interfaces.ISurveyService SurveyService { get; private set; }

        public IObservable<INavigationArgs> Navigate { get; }
        public Interaction<Alert, bool> Confirmation { get; }
        /// <summary>
        /// Neither service is assigned in this class. ExceptionService is null-checked where it is
        /// used.
        /// </summary>
        public ILoggingService LoggingService { get; set; }
        public IExceptionService ExceptionService { get; set; }
    }
}
