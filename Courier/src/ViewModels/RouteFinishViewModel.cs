/*
 * Collects an optional rating and message when a route finishes and completes the route through
 * one command. If a rating is set, the command sends feedback, showing activity while the request
 * runs, and then navigates to the main view; otherwise it navigates straight away. The command
 * starts as a do-nothing placeholder and is replaced on the main thread after page initialization
 * emits. Logging and exception subscriptions are then attached to the new command on the task pool
 * scheduler.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Courier.Services.Interfaces;
using Courier.Services.Rest.Interfaces;
using Courier.ViewModels.Initializers.Interfaces;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using EvriNor.Mobile.Core.ViewModels;
using EvriNor.Mobile.Core.ViewModels.Interfaces;
using Splat;

namespace Courier.ViewModels
{
    public class RouteFinishViewModel : BaseViewModel, IPageViewModel, ILoggingViewModel, IExceptionHandlingViewModel, IActivatableViewModel
    {
        public RouteFinishViewModel(string routeId,
                                    string companyId,
                                    IPageViewModelInitializer pageViewModelInitializer = null,
                                    INavigationService navigationService = null,
                                    IFeedbackService feedbackService = null)
        {
            // The placeholder keeps bindings non-null until initialization replaces it.
            CompleteRouteCommand = ReactiveCommand.Create(() => {});

            RouteId = routeId;
            CompanyId = companyId;
            navigationService = navigationService ?? Locator.Current.GetService<INavigationService>();
            feedbackService = feedbackService ?? Locator.Current.GetService<IFeedbackService>();
            
            (pageViewModelInitializer ?? Locator.Current.GetService<IPageViewModelInitializer>())
                .InitAsync(this, RxApp.TaskpoolScheduler)
                .Do(_ => LoggingService.Information("Initializing dependencies"))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(_ => CompleteRouteCommand = ReactiveCommand.CreateFromObservable(() =>
                {
                    // A null Rating skips feedback entirely; a rating of 4 with message " ok "
                    // sends 4 and "ok", since Message is trimmed.
                    if (Rating is int ratingValue)
                    {
                        // ShowActivity is set as soon as the command starts, and Finally clears it
                        // when the feedback observable completes, fails or is disposed.
                        ShowActivity = true;
                        return feedbackService.SendFeedback(RouteId, CompanyId, ratingValue, Message?.Trim())
                            .Finally(() => ShowActivity = false)
                            .SelectMany(_ => navigationService.Navigate<MainViewModel>())
                            .Select(_ => Unit.Default);
                    }
                    else
                    {
                        return navigationService.Navigate<MainViewModel>()
                            .Select(_ => Unit.Default);
                    }
                }))
                .ObserveOn(RxApp.TaskpoolScheduler)
                .Do(_ => CompleteRouteCommand.Subscribe(__ => LoggingService.Information("Route completed")))
                .Do(_ => CompleteRouteCommand.ThrownExceptions.Do(e => ExceptionService.Handle(e))
                    .Subscribe(__ => LoggingService.Information("Route completion failed")))
                .Subscribe();
        }

        public string RouteId { get; }
        
        public string CompanyId { get; }

        /// <summary>
        /// Null means the user gave no rating.
        /// </summary>
        [Reactive]
        public int? Rating { get; set; }

        [Reactive]
        public string Message { get; set; }

        [Reactive]
        public bool ShowActivity { get; set; }

        [Reactive]
        public ReactiveCommand<Unit, Unit> CompleteRouteCommand { get; private set; }

        [Reactive]
        public EvriNor.Mobile.Core.Services.Interfaces.ILoggingService LoggingService { get; set; }

        [Reactive]
        public EvriNor.Mobile.Core.Services.Exception.Interfaces.IExceptionService ExceptionService { get; set; }
    }
}
