/*
 * Runs the logout flow behind two commands, both built by CreateLogoutObservable: a normal one
 * with a Yes/No confirmation and a forced one with a single-button alert. Once the user confirms,
 * it cancels the shared token, stops driving, logs out, deactivates the upload manager and
 * invalidates the local Akavache cache. The constructor logs each result and error, and navigates
 * to a new login view model after either command emits or fails. A declined confirmation emits
 * nothing, so neither the log entry nor the navigation happens.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using Courier.Factory.ViewModel.Interfaces;
using Courier.Resources;
using Courier.Services.Auth.Interfaces;
using Courier.Services.Interfaces;
using Courier.Services.RouteServices.Extensions;
using Courier.Services.RouteServices.Interfaces;
using Courier.ViewModels.Interfaces;
using ReactiveUI;
using EvriNor.Mobile.Core.Models;
using EvriNor.Mobile.Core.Services.Interfaces;
using Splat;

namespace Courier.Services.Auth
{
    public class LogoutService : ILogoutService
    {
        private readonly IDrivingService _drivingService;

        private readonly IMainServiceLocator _mainServiceLocator;

        private readonly IAuthService _authService;

        /// <summary>
        /// Cancelled on the first confirmed logout. A CancellationTokenSource cannot be reset, so
        /// CancellationToken stays cancelled for the life of this service.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource = new();

        /// <summary>
        /// The interaction runs on the main thread scheduler, and whoever shows the alert registers
        /// a handler that answers true to go ahead.
        /// </summary>
        public Interaction<Alert, bool> LogoutConfirmation { get; } = new(RxApp.MainThreadScheduler);

        public LogoutService(IAuthService authService = null,
            ILoggingService logService = null,
            IViewModelsFactory viewModelsFactory = null,
            IDrivingService drivingService = null,
            INavigationService navigationService = null,
            IMainServiceLocator mainServiceLocator = null)
        {
            _drivingService = drivingService ?? Locator.Current.GetService<IDrivingService>();
            _mainServiceLocator = mainServiceLocator ?? Locator.Current.GetService<IMainServiceLocator>();
            _authService = authService ?? Locator.Current.GetService<IAuthService>();
            logService = (logService ?? Locator.Current.GetService<ILoggingService>()).Bind(this);
            viewModelsFactory ??= Locator.Current.GetService<IViewModelsFactory>();
            navigationService ??= Locator.Current.GetService<INavigationService>();

            LogoutCommand = ReactiveCommand.CreateFromObservable(() => CreateLogoutObservable(
                new Alert(AppResources.LogoutAlertTitle,
                    AppResources.LogoutAlertMessage,
                    AppResources.Yes,
                    AppResources.No)));

            ForceLogoutCommand = ReactiveCommand.CreateFromObservable(() => CreateLogoutObservable(
                new Alert(AppResources.ForceLogoutAlertTitle,
                    AppResources.ForceLogoutAlertMessage,
                    AppResources.ForceLogoutAlertPositiveResponse)));

            LogoutCommand.ThrownExceptions
                .Merge(ForceLogoutCommand.ThrownExceptions)
                .Subscribe(e =>
                {
                    logService.Error(e, "Logout failed");
                });

            LogoutCommand.Merge(ForceLogoutCommand)
                .Subscribe(_ =>
                {
                    logService.Information("Logged out");
                });

            // Exceptions are mapped to Unit here, so a failed logout still sends the user to the
            // login page.
            LogoutCommand
                .Merge(LogoutCommand.ThrownExceptions.Select(_ => Unit.Default))
                .Merge(ForceLogoutCommand)
                .Merge(ForceLogoutCommand.ThrownExceptions.Select(_ => Unit.Default))
                .SelectMany(_ => navigationService.Navigate(viewModelsFactory.CreateLoginViewModel()))
                .Subscribe();
        }

        public CancellationToken CancellationToken => _cancellationTokenSource.Token;

        public ReactiveCommand<Unit, Unit> LogoutCommand { get; }

        public ReactiveCommand<Unit, Unit> ForceLogoutCommand { get; }

        private IObservable<Unit> CreateLogoutObservable(Alert alert) =>
            LogoutConfirmation.Handle(alert)
                .Catch<bool, UnhandledInteractionException<Alert, bool>>(e => Observable.Return(false))
                .Where(x => x)
                .Do(_ =>
                {
                    _cancellationTokenSource.Cancel();
                })
                .SelectMany(_ => _drivingService.StopDriving(false))
                .SelectMany(_ => _authService.Logout())
                .SelectMany(_ =>
                    _mainServiceLocator?.UploadManager ?? Observable.Return((IUploadManager) null))
                .Do(uploadManager =>
                {
                    uploadManager?.Deactivate();
                })
                .Select(_ => Unit.Default)
                .Catch<Unit, System.Exception>(_ => Observable.Return(Unit.Default))
                .SelectMany(_ => Akavache.BlobCache.LocalMachine.InvalidateAll());
    }
}
