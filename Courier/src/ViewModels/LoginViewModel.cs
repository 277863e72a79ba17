/*
 * Drives the login page. It holds the typed credentials and a loading flag, and offers login and
 * forgot-password commands. The constructor installs placeholder commands and then runs the
 * initializer on the task pool. For each value the initializer emits, any missing services are
 * resolved from the Splat locator. The real commands are then built on the main thread, and
 * subscriptions for loading state, error handling and navigation are attached on the task pool.
 * IsLoading is shared state: it is true while either command runs, and it disables both commands
 * while true.
 */
namespace Courier.ViewModels
{
    using System;
    using System.Reactive;
    using System.Reactive.Linq;
    using Courier.Factory.ViewModel.Interfaces;
    using Courier.Services.Auth.Interfaces;
    using Courier.Services.Interfaces;
    using Courier.ViewModels.Initializers.Interfaces;
    using ReactiveUI;
    using ReactiveUI.Fody.Helpers;
    using EvriNor.Mobile.Core.Services.Exception.Interfaces;
    using EvriNor.Mobile.Core.Services.Interfaces;
    using EvriNor.Mobile.Core.ViewModels.Interfaces;
    using Splat;

    /// <summary>
    /// Manages login in page.
    /// </summary>
    public class LoginViewModel : BaseViewModel, IPageViewModel, ILoggingViewModel, IExceptionHandlingViewModel, IActivatableViewModel
    {
        #region Public Interfaces

        /// <summary>
        /// Whether the entire page is loading.
        /// </summary>
        [Reactive]
        public bool IsLoading { get; set; }

        /// <summary>
        /// Username typed in by user.
        /// </summary>
        [Reactive]
        public string Username { get; set; }

        /// <summary>
        /// Password typed in by user.
        /// </summary>
        [Reactive]
        public string Password { get; set; }

        /// <summary>
        /// Command which allows the user to login with their credentials
        /// in the form. On execution, the authentication service will attempt to
        /// authenticate the user and store their credentials.
        /// </summary>
        [Reactive]
        public ReactiveCommand<Unit, Unit> LoginCommand { get; private set; }

        /// <summary>
        /// Command which allows the user to navigate to obtain a reset password
        /// form based on their username.
        /// </summary>
        [Reactive]
        public ReactiveCommand<Unit, Unit> ForgotPasswordCommand { get; private set; }

        /// <summary>
        /// Service for logging text.
        /// </summary>
        [Reactive]
        public ILoggingService LoggingService { get; set; }

        /// <summary>
        /// Service for handling app exceptions.
        /// </summary>
        [Reactive]
        public IExceptionService ExceptionService { get; set; }

        #endregion
        #region Constructors

        /// <summary>
        /// Every dependency defaults to null so it can be injected or resolved later. Only the
        /// initializer is resolved right away. The other services are looked up after the
        /// initializer emits, and until then the placeholder commands do nothing.
        /// </summary>
        public LoginViewModel(
            IAuthService authService = null,
            ILoginViewModelInitializer loginViewModelInitializer = null,
            IAppCenterService appCenterService = null,
            IViewModelsFactory viewModelsFactory = null,
            INavigationService navigationService = null)
        {
            // Set default values to prevent crash
            this.LoginCommand = ReactiveCommand.Create(() => { });
            // The placeholders give bindings non-null commands before initialization finishes.
            // Because the properties are [Reactive], replacing them later raises change
            // notifications, so bound views pick up the real commands.
            this.ForgotPasswordCommand = ReactiveCommand.Create(() => { });

            // Schedule initialization of login view model
            (loginViewModelInitializer ??
                Locator.Current.GetService<ILoginViewModelInitializer>())
                    .InitAsync(this, RxApp.TaskpoolScheduler)

                // Set default services
                .Do(_ =>
                {
                    // The ??= operator keeps any service that was passed in and falls back to the
                    // locator only when it is null. The command lambdas below capture these same
                    // parameters, so they see the values assigned here.
                    authService ??= Locator.Current.GetService<IAuthService>();
                    appCenterService ??=
                        Locator.Current.GetService<IAppCenterService>();
                    viewModelsFactory ??=
                        Locator.Current.GetService<IViewModelsFactory>();
                    navigationService ??=
                        Locator.Current.GetService<INavigationService>();
                })

                // Re-initialize commands after loading
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(_ =>
                {
                    // The login observable is created on each execution, so it reads Username and
                    // Password at that moment. CanExecute needs both fields to hold non-whitespace
                    // text while nothing is loading. For example, Username "a" with Password " "
                    // keeps the command disabled, because " " counts as whitespace.
                    this.LoginCommand = ReactiveCommand.CreateFromObservable(() =>
                        authService.Login(this.Username, this.Password),
                            this.WhenAnyValue(
                                    x => x.Username,
                                    x => x.Password,
                                    x => x.IsLoading,
                                (username, password, isLoading) =>
                                    !string.IsNullOrWhiteSpace(username)
                                    && !string.IsNullOrWhiteSpace(password)
                                    && !isLoading).ObserveOn(RxApp.MainThreadScheduler));
                    // Executing this command builds a password-reset view model from the current
                    // Username and navigates to it. The navigation result is mapped to Unit to
                    // match the command type. The command is enabled whenever the page is not
                    // loading, even if Username is empty.
                    this.ForgotPasswordCommand =
                        ReactiveCommand.CreateFromObservable(() =>
                            navigationService.Navigate<PasswordResetViewModel>(
                                viewModelsFactory.CreatePasswordResetViewModel(
                                            this.Username))
                                .Select(navigated => Unit.Default),
                            this.WhenAnyValue(x => x.IsLoading)
                                .Select(isLoading => !isLoading).ObserveOn(RxApp.MainThreadScheduler));
                })

                // After command has been re-initialized, bind command logic
                .ObserveOn(RxApp.TaskpoolScheduler)
                .Do(_ =>
                {
                    // Load state
                    this.LoginCommand.IsExecuting.CombineLatest(
                        this.ForgotPasswordCommand.IsExecuting,
                            (loginExecuting, forgotPasswordExecuting)
                                => loginExecuting || forgotPasswordExecuting)
                                    .ObserveOn(RxApp.MainThreadScheduler)
                        .Do(anyCommandExecuting =>
                            this.IsLoading = anyCommandExecuting)
                        .Subscribe();

                    // Login exception handling
                    this.LoginCommand.ThrownExceptions
                        .Do(e => this.ExceptionService.Handle(e))
                        .Do(e => this.LoggingService.Information("Failed to login"))
                        .Subscribe();

                    // Login success
                    this.LoginCommand
                        .Do(_ => appCenterService.SetUserId(this.Username))
                        .ObserveOn(RxApp.TaskpoolScheduler)
                        .SelectMany(_ => navigationService.Navigate<MainViewModel>(null)
                            .Select(navigated => Unit.Default)
                            .Catch((Exception e) =>
                            {
                                // A failure to navigate to the main page is handled inside
                                // SelectMany. This keeps the outer login-success subscription
                                // alive, so a later successful login can still navigate.
                                this.ExceptionService.Handle(e);
                                // Returning an empty sequence means "Logged in" is not logged for
                                // an attempt whose navigation failed.
                                return Observable.Empty<Unit>();
                            }))
                        .Do(_ => this.LoggingService.Information("Logged in"))
                        .Subscribe();

                    // Forgot pasword exception handling
                    this.ForgotPasswordCommand.ThrownExceptions
                        .Do(e => this.ExceptionService.Handle(e))
                        .Do(e => this.LoggingService.Error(
                            e, "Failed navigation to reset password"))
                        .Subscribe();

                    // Navigate to reset password success
                    this.ForgotPasswordCommand
                        .Do(_ => this.LoggingService.Information(
                            "Navigated to reset password"))
                        .Subscribe();
                })
                .Subscribe();
        }
        #endregion
    }
}
