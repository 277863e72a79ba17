/*
 * Provides the command that ends driving after the user confirms it. The command raises
 * StopDrivingConfirmation with an alert. Only on a true answer does it stop driving and navigate
 * to the main view model, and its result tells whether driving stopped. Errors thrown by the
 * command go to the exception service.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Courier.Resources;
using Courier.Services.Interfaces;
using Courier.Services.RouteServices.Interfaces;
using Courier.ViewModels;
using ReactiveUI;
using EvriNor.Mobile.Core.Models;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using Splat;

namespace Courier.Services.RouteServices
{
    public class RouteStopService : IRouteStopService
    {
        public RouteStopService(
            IExceptionService exceptionService,
            ILoggingService logService,
            IDrivingService drivingService = null,
            INavigationService navigationService = null)
        {
            drivingService = drivingService ?? Locator.Current.GetService<IDrivingService>();
            navigationService = navigationService ?? Locator.Current.GetService<INavigationService>();

            StopDrivingCommand = ReactiveCommand.CreateFromObservable(() =>
            {
                logService.Information("Stopping driving");

                // If no handler is registered for the interaction, ReactiveUI throws
                // UnhandledInteractionException, which is caught here and treated as a refusal.
                return StopDrivingConfirmation.Handle(new Alert(AppResources.RoutePreparationStopDrivingConfirmationTitle,
                        AppResources.RoutePreparationStopDrivingConfirmationMessage,
                        AppResources.Yes,
                        AppResources.No,
                        true))
                    .Catch((UnhandledInteractionException<Alert, bool> e) => Observable.Return(false))
                    .SelectMany(confirmed =>
                    {
                        logService.Information("Driving stop confirmed: {isConfirmed}", confirmed);

                        if (!confirmed)
                        {
                            return Observable.Return(false);
                        }

                        // Navigation starts only after StopDriving emits, and the command yields
                        // true once navigation emits.
                        return drivingService.StopDriving(true)
                            .SelectMany(_ => navigationService.Navigate<MainViewModel>())
                            .Select(_ => true)
                            .Do(_ => logService.Information("Driving stopped"));
                    });
            });

            // Subscribing to ThrownExceptions keeps ReactiveUI from rethrowing command errors
            // through its default exception handler.
            StopDrivingCommand.ThrownExceptions
                .Do(exceptionService.Handle)
                .Subscribe();
        }

        public ReactiveCommand<Unit, bool> StopDrivingCommand { get; }

        /// <summary>
        /// Handlers are invoked on the main thread scheduler, so a handler can show the alert
        /// directly.
        /// </summary>
        public Interaction<Alert, bool> StopDrivingConfirmation { get; } = new(RxApp.MainThreadScheduler);
    }
}
