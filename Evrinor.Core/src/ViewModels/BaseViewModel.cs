using System;
using System.Windows.Input;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using Evrinor.Core.Services;
using Evrinor.Core.Models;
using System.Linq.Expressions;
using Evrinor.Core.Interfaces;
using System.Threading;
using Evrinor.Core.Models.Mvx.Messages;
using Evrinor.Core.Interfaces.EvrinorService;
using Evrinor.Core.Models.Mvx;
using Evrinor.Service.Refit;
using Acr.UserDialogs;
using QualaDor.Plugins.Logger;
using System.Diagnostics;
using System.Reactive.Linq;
using QualaDor.Plugins.Satnav;
using MvvmCross.Plugin.JsonLocalization;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Localization;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Location;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Commands;
using System.Collections.Generic;

namespace Evrinor.Core.ViewModels
{
    /// <summary>
    /// Base class for all ViewModels containing several methods and helpers to support common procedures.
    /// </summary>
    public abstract class BaseViewModel : MvxViewModel, IActiveViewModel, IDisposable
    {
        public const string locLogoutTitle = "LogoutTitle";
        public const string locLogoutMessage = "LogoutMessage";
        /// <summary>
        /// Static, so one logout runs at a time across every ViewModel instance; a second caller
        /// waits for the first to release it.
        /// </summary>
        private static readonly SemaphoreSlim _logoutSemaphoreSlim = new SemaphoreSlim(initialCount: 1, maxCount: 1);
        /// <summary>
        /// Static gate for end-to-end connection messages, shared across all ViewModels, so
        /// handlers run one at a time.
        /// </summary>
        private static readonly SemaphoreSlim _endToEndSemaphoreSlim = new SemaphoreSlim(initialCount: 1, maxCount: 1);
        /// <summary>
        /// Static gate for cache validation messages, so concurrent handlers never interleave their
        /// updates of the error bar.
        /// </summary>
        private static readonly SemaphoreSlim _cacheValidationSemaphoreSlim = new SemaphoreSlim(initialCount: 1, maxCount: 1);
        internal const string LocUserWasLoggedOutMessage = "UserWasLoggedOutMessage";
        internal const string LocUserWasLoggedOutTitle = "UserWasLoggedOutTitle";
        private MvxSubscriptionToken _mvxLogoutToken;
        private MvxSubscriptionToken _mvxEndToEndConnectionToken;
        private MvxSubscriptionToken _mvxCacheValidityCheckToken;
        /// <summary>
        /// Holds information whether the App is in a logged out state.
        /// </summary>
        private static bool _userLoggedOut;
        /// <summary>
        /// Cancelled and replaced each time the view is hidden, so dialogs started with its token
        /// close when the screen goes away.
        /// </summary>
        protected CancellationTokenSource _viewModelLifeCycleCanellationTokenSource;
        /// <summary>
        /// Cancelled and replaced on logout, so work bound to the old token stops while later users
        /// get a fresh token.
        /// </summary>
        private CancellationTokenSource _healthCheckCancellationTokenSource;

        protected BaseViewModel()
        {
            _viewModelLifeCycleCanellationTokenSource = new CancellationTokenSource();
            _healthCheckCancellationTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// Attribute to specify if the ViewModel should autodetect if the session has expired and
        /// log the user out if any operation throws an UnauthorizedAccessException.
        /// </summary>
        protected bool AllowLogoutDetection { get; set; }

        /// <summary>
        /// Never read in the code shown; cache messages are subscribed to whatever its value.
        /// </summary>
        protected bool AllowCacheCheck { get; set; }

        internal const string LocClearStorageText = "ClearStorageText";
        internal const string locClearStorageTitle = "ClearStorageTitle";
        internal const string locClearStorageMessage = "ClearStorageMessage";
        internal const string locApplicationException = "ApplicationException";
        internal const string locConnectionError = "ConnectionError";
        internal const string locNotAllowedError = "NotAllowed";
        internal const string locCacheOutdated = "CacheOutdated";

        // SINGLETONS - don't initialize these in the constructor!
        private static IUserDialogs _dialogService; // Use the property, do not access directly.
        private static ILogService _logService; // Use the property, do not access directly.
        private static IEvrinorSettingsService _settingsService;
        private static IMvxMessenger _messengerService;
        /// <summary>
        /// Per instance, because each binder is keyed to a ViewModel's own type name.
        /// </summary>
        private MvxLanguageBinder _textSource;
        private MvxLanguageBinder _baseTextSource;
        private MvxTerminologyBinder _terminologyBinder;
        private IHealthService _healthService;
        private IEvrinorProfile _profileService;
        private IRouteMaintenanceServiceManager _routeMaintenance;
        private string _title;
        private bool _isRefreshing;
        private bool _isLoading;
        private bool _hasPersistentErrorMessage;
        private string _persistentErrorMessage;
        private string _clearStorageText;

        /// <summary>
        /// A service that allows native (iOS/Android only) dialog alerts in certain situations.
        /// For cases where the core App is running but the screen is locked the service can't display
        /// dialog/toast messages as this would require creating a view,
        /// thus they are displayed as local notifications.
        /// </summary>
        public IUserDialogs DialogService
        {
            get
            {
                // Resolved lazily on first use, so the IoC container must be set up before any
                // dialog is shown.
                _dialogService = _dialogService ?? Mvx.Resolve<IUserDialogs>();
                return _dialogService;
            }
        }

        public ILogService LogService
        {
            get
            {
                _logService = _logService ?? Mvx.Resolve<ILogService>();
                return _logService;
            }
        }

        public IEvrinorSettingsService SettingsService
        {
            get
            {
                _settingsService = _settingsService ?? Mvx.Resolve<IEvrinorSettingsService>();
                return _settingsService;
            }
        }

        public IMvxMessenger MessengerService
        {
            get
            {
                _messengerService = _messengerService ?? Mvx.Resolve<IMvxMessenger>();
                return _messengerService;
            }
        }

        /// <summary>
        /// Call this method to pick a language which is known by qualador services.
        /// Call this method during the startup of the App.
        /// </summary>
        /// <param name="whichLanguage">Which.</param>
        public virtual void PickLanguage(string whichLanguage)
        {
            // Reloads every text for the given language; the binders then read the new texts, and
            // this raises a change event only for TextSource.
            Mvx.Resolve<IMvxTextProviderBuilder>().LoadResources(whichLanguage);
            RaisePropertyChanged(() => TextSource);
        }

        /// <summary>
        /// Localization helper that loads language messages for the passed viewmodel or base viewmodel
        /// </summary>
        public IMvxLanguageBinder TextSource
        {
            get
            {
                if (_textSource == null)
                {
                    // The type name picks the text file, so a subclass reads its own texts and not
                    // those of BaseViewModel.
                    _textSource = new MvxLanguageBinder("Evrinor", GetType().Name);
                }
                return _textSource;
            }
        }

        /// <summary>
        /// Localization helper that loads language messages for the base viewmodel
        /// </summary>
        public IMvxLanguageBinder BaseTextSource
        {
            get
            {
                if (_baseTextSource == null)
                {
                    // Fixed to "BaseViewModel", so shared texts such as errors and logout prompts
                    // resolve the same from every subclass.
                    _baseTextSource = new MvxLanguageBinder("Evrinor", "BaseViewModel");
                }
                return _baseTextSource;
            }
        }

        public MvxTerminologyBinder TerminologySource
        {
            get
            {
                if (_terminologyBinder == null)
                {
                    _terminologyBinder = new MvxTerminologyBinder("Evrinor", "Terminology");
                }
                return _terminologyBinder;
            }
        }

        public IHealthService HealthService
        {
            get
            {
                _healthService = _healthService ?? Mvx.Resolve<IHealthService>();
                return _healthService;
            }
        }

        public IEvrinorProfile ProfileService
        {
            get
            {
                _profileService = _profileService ?? Mvx.Resolve<IEvrinorProfile>();
                return _profileService;
            }
        }
        private IRouteMaintenanceServiceManager RouteMaintenance
        {
            get
            {
                return _routeMaintenance ?? (_routeMaintenance = Mvx.Resolve<IRouteMaintenanceServiceManager>());
            }
        }

        /// <summary>
        /// Sets the lazily resolved services and binders to null, so the next access resolves them
        /// again. The static fields are shared, so this affects every ViewModel.
        /// </summary>
        public virtual void ClearCachedServices()
        {
            // RouteMaintenance and TerminologySource are not reset here and keep their cached
            // instances.
            _profileService = null;
            _healthService = null;
            _baseTextSource = null;
            _textSource = null;
            _messengerService = null;
            _settingsService = null;
            _logService = null;
            _dialogService = null;
        }

        /// <summary>
        /// This property contains a sensible variable of type IProgressDialog, which is set, when user attempts first to
        /// navigate back on the registered main menu as a last step. When user navigate back and a ViewModel is beeing worked
        /// out, this ProgressDialog are dismissed.
        /// </summary>
        /// <value>The progress dialog.</value>
        protected IProgressDialog ProgressDialog { get; set; }

        // Cancellation Token Property for Healthcheck Cancellation Token
        protected CancellationTokenSource HealthCheckCancellationTokenSource
        {
            get
            {
                return _healthCheckCancellationTokenSource;
            }
        }

        protected CancellationTokenSource ViewModelLifeCycleCanellationTokenSource
        {
            get
            {
                return _viewModelLifeCycleCanellationTokenSource;
            }
        }
        internal string ApplicationExceptionMessage
        {
            get
            {
                return BaseTextSource.GetText(locApplicationException);
            }
        }
        internal string ConnectionExceptionMessage
        {
            get
            {
                return BaseTextSource.GetText(locConnectionError);
            }
        }
        internal string UnauthorizedExceptionMessage
        {
            get
            {
                return BaseTextSource.GetText(locNotAllowedError);
            }
        }

        /// <summary>
        /// If no title is set, the "Title" text of the ViewModel's own language file is returned.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            get
            {
                // An empty string counts as unset, so setting Title to "" shows the localized
                // "Title" text.
                if (string.IsNullOrEmpty(_title))
                {
                    return TextSource.GetText("Title");
                }

                return _title;
            }
            set
            {
                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        /// <summary>
        /// Can be overriden to get a central point in order to perform actions on stop.
        /// </summary>
        public virtual void Stop()
        {
        }

        /// <summary>
        /// Gets or sets a value to mark an element as refreshing.
        /// Notifies the "IsRefreshing" property value.
        /// </summary>
        /// <value><c>true</c> if is refreshing; otherwise, <c>false</c>.</value>
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
            }
        }

        /// <summary>
        /// Gets or sets a value to mark an element as busy.
        /// Notifies the "IsLoading" property value.
        /// </summary>
        /// <value><c>true</c> if is loading; otherwise, <c>false</c>.</value>
        public bool IsLoading
        {
            get { return _isLoading; }
            set { RaiseAndSetIfChanged(ref _isLoading, value); }
        }

        public TimeSpan? CacheInvalidShowNotificationTime
        {
            get
            {
                // Always returns TimeSpan.MinValue and never null, though the type is nullable.
                return TimeSpan.MinValue;
            }
        }

        /// <summary>
        /// If a messages should be shown this boolean field indicates the current state of the app.
        /// If the value is set to true, the persisten error message bar is shown.
        /// Otherwise hidden.
        /// </summary>
        /// <value><c>true</c> if an error message is shown; otherwise, <c>false</c>.</value>
        public virtual bool HasPersistentErrorMessage
        {
            get { return _hasPersistentErrorMessage; }
            set { RaiseAndSetIfChanged(ref _hasPersistentErrorMessage, value); }
        }

        public string PersistentErrorMessage
        {
            get { return _persistentErrorMessage; }
            set { RaiseAndSetIfChanged(ref _persistentErrorMessage, value); }
        }

        public string ClearStorageText
        {
            // Looked up once and cached, so a later language change does not update this text.
            get { return _clearStorageText ?? (_clearStorageText = BaseTextSource.GetText(LocClearStorageText)); }
        }

        public ICommand ReloadCommand
        {
            get
            {
                // A new command is created on every get, so a binding that reads the property
                // twice gets two instances.
                return new MvxAsyncCommand(async () =>
                {
                    // IsRefreshing is reset when ReloadData finishes, whether or not it throws.
                    IsRefreshing = true;
                    try
                    {
                        await ReloadData();
                    }
                    finally
                    {
                        IsRefreshing = false;
                    }
                });
            }
        }
        public ICommand CloseCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    Close(this);
                });
            }
        }

        /// <summary>
        /// Closes the corresponding ViewModel.
        /// </summary>
        public void Close(IMvxViewModel mvxViewModel)
        {
            Mvx.Resolve<IMvxNavigationService>().Close(mvxViewModel);
        }

        /// <summary>
        /// Command to log the user out.
        /// Shows a confirmation dialog.
        /// </summary>
        public virtual ICommand Logout
        {
            get
            {
                return new MvxAsyncCommand(async () =>
                {
                    try
                    {
                        // The token is the lifecycle token, so hiding the view cancels the open
                        // dialog, and the TaskCanceledException is caught below.
                        var confirmed = await DialogService.ConfirmAsync(BaseTextSource.GetText(locLogoutMessage), BaseTextSource.GetText(locLogoutTitle), cancelToken: _viewModelLifeCycleCanellationTokenSource.Token);
                        if (confirmed)
                        {
                            await LogOutUser();
                        }
                        else
                        {
                            return;
                        }
                    }
                    catch (TaskCanceledException e)
                    {
                        Debug.WriteLine(e);
                    }
                });
            }
        }


        public virtual ICommand ClearStorage
        {
            get
            {
                return new MvxAsyncCommand(async () =>
                {
                    try
                    {
                        // Same cancellation pattern as Logout: leaving the screen closes the
                        // confirmation without an error reaching the user.
                        var confirmed = await DialogService.ConfirmAsync(BaseTextSource.GetText(locClearStorageMessage), BaseTextSource.GetText(locClearStorageTitle), cancelToken: _viewModelLifeCycleCanellationTokenSource.Token);
                        if (confirmed)
                        {
                            NavigateToAppStorageSettings();
                        }
                        else
                        {
                            return;
                        }
                    }
                    catch (TaskCanceledException e)
                    {
                        Debug.WriteLine(e);
                    }
                });
            }
        }

        /// <summary>
        /// Holds a value indicating the logged out state.
        /// </summary>
        /// <value><c>true</c> if user is logged out; otherwise, <c>false</c>.</value>
        protected bool UserLoggedOut
        {
            get { return _userLoggedOut; }
            set { _userLoggedOut = value; }
        }

        /// <summary>
        /// Should remove all stuff related to the previously logged user.
        /// </summary>
        protected async Task LogOutUser()
        {
            // The source is cancelled and then replaced, so anything holding the old token stops
            // while later health checks get a fresh one.
            if (_healthCheckCancellationTokenSource != null)
            {
                _healthCheckCancellationTokenSource.Cancel();
                _healthCheckCancellationTokenSource = new CancellationTokenSource();
            }
            // Background route work and the subclass Stop run before storage is cleared, so they
            // do not write data for a user who is leaving.
            RouteMaintenance.StopService();
            Stop();
            // Local storage is cleared before the session logouts, and both caches after them. If
            // any step throws, the later steps are skipped and UserLoggedOut stays false.
            await Mvx.Resolve<IUserService>().ClearStorage();
            await Mvx.Resolve<IUserService>().Logout();
            await Mvx.Resolve<IEvrinorRestService>().Logout();
            await Mvx.Resolve<ILocalLiveCacheService>().InvalidateAll();
            await Mvx.Resolve<ISecureLiveCacheService>().InvalidateAll();
            // "ClearStack" resets navigation to the start screen, so Back cannot return to a
            // screen of the logged-out user.
            ShowViewModel(Mvx.Resolve<IMvxSetup>().StartingViewModel, new MvxBundle(new Dictionary<string, string> { { "NavigationMode", "ClearStack" } }));
            // Set only after navigation is started. LogOutUnauthorizedUserWithMessage checks it
            // before and after it waits on the semaphore, so a second call already queued there
            // does not log out again.
            UserLoggedOut = true;
        }
        /// <summary>
        /// Navigates to a new ViewModel of the given type.
        /// </summary>
        /// <param name="viewModelType">The type of the target ViewModel.</param>
        /// <param name="presentationBundle">The initial payload which is used to initialize the view and its corresponding ViewModel</param>
        public void ShowViewModel(Type viewModelType, IMvxBundle presentationBundle)
        {
            // This is a bit hacky, but the way to go with MVX4
            Mvx.Resolve<IMvxNavigationService>().Navigate(viewModelType, presentationBundle);
        }

        /// <summary>
        /// Navigates to a ViewModel of type TViewModel without passing a parameter to the TViewModels Load method.
        /// </summary>
        /// <typeparam name="TViewModel">The target ViewModel Type. The ViewModel needs to implement IMvxViewModel.</typeparam>
        public void ShowViewModel<TViewModel>() where TViewModel : IMvxViewModel
        {
            Mvx.Resolve<IMvxNavigationService>().Navigate<TViewModel>();
        }

        /// <summary>
        /// Navigates to a ViewModel of type TViewModel by passing a parameter to the TViewModels Prepare method.
        /// </summary>
        /// <param name="parameter">The parameter which will be passed to the TViewModels Prepare method.</param>
        /// <typeparam name="TViewModel">The target ViewModel Type. The ViewModel needs to implement IMvxViewModel.</typeparam>
        public void ShowViewModel<TViewModel, TParameter>(TParameter parameter) where TViewModel : IMvxViewModel<TParameter>
        {
            Mvx.Resolve<IMvxNavigationService>().Navigate<TViewModel, TParameter>(parameter);
        }

        public void ChangePresentation(MvxPresentationHint hint)
        {
            Mvx.Resolve<IMvxNavigationService>().ChangePresentation(hint);
        }

        /// <summary>
        /// Can be overriden by the child ViewModel to reload its data.
        /// </summary>
        public virtual async Task ReloadData()
        {
            await Task.FromResult(0);
        }

        protected void NavigateToAppStorageSettings()
        {
            Mvx.Resolve<ISettingsService>().NavigateToApplicationSettings();
        }

        protected async Task RunWithBusyIndicator(Func<Task> actionToRun, string loadingText)
        {
            // The dialog is stored in ProgressDialog so OnMadeInvisible can hide it. It is
            // disposed and IsLoading is reset even on failure.
            using (ProgressDialog = DialogService.Loading(loadingText))
            {
                await RunWithoutBusyIndicator(actionToRun);
            }
        }

        /// <summary>
        /// Same as the Task version, but passes the result through. The dialog is disposed before
        /// the caller gets the result.
        /// </summary>
        protected async Task<T> RunWithBusyIndicator<T>(Func<Task<T>> actionToRun, string loadingText)
        {
            using (ProgressDialog = DialogService.Loading(loadingText))
            {
                IsLoading = true;
                try
                {
                    return await actionToRun();
                }
                finally
                {
                    IsLoading = false;
                }
            }
        }

        protected void RunWithBusyIndicator(Action actionToRun, string loadingText)
        {
            using (ProgressDialog = DialogService.Loading(loadingText))
            {
                IsLoading = true;
                try
                {
                    actionToRun();
                }
                finally
                {
                    IsLoading = false;
                }
            }
        }

        /// <summary>
        /// Sets IsLoading without a dialog, and resets it even if the action throws.
        /// </summary>
        protected async Task RunWithoutBusyIndicator(Func<Task> actionToRun)
        {
            IsLoading = true;
            try
            {
                await actionToRun();
            }
            finally
            {
                IsLoading = false;
            }
        }

        protected Task RunWithGenericErrorHandeling(Func<Task> actionToRun)
        {
            return RunWithGenericErrorHandeling(actionToRun, CreateDefaultErrorConfig());
        }

        /// <summary>
        /// Use this as a wrapper arround methods performing async work where the error handling for generic exceptions,
        /// unauthorized exceptions, and cancelation token related exceptions with default messages, otherwise
        /// <see cref="CreateErrorConfig"/> can be used to create an <see cref="ErrorConfig"/> for more granular error messages.
        /// </summary>
        /// <param name="actionToRun">Provide an async worker function.</param>
        protected async Task RunWithGenericErrorHandeling(Func<Task> actionToRun, ErrorConfig errorConfig)
        {
            // Catch order matters: the specific cases come first, and the final catch-all only
            // takes exceptions no earlier clause handled.
            try
            {
                await actionToRun();
            }
            catch (ConnectionException e)
            {
                LogService.InfoFormat("Could not establish connection to the back-end. Stacktrace: {0}", e);
                DialogService.Toast(errorConfig.ConnectionError);
            }
            catch (SessionExpiredException)
            {
                LogService.Info("User will be logged out automatically due to an expired session");
                // An expired session logs out without the notice dialog;
                // LogOutUnauthorizedUserWithMessage is the path that shows it.
                await LogOutUser();
            }
            catch (UnauthorizedAccessException e)
            {
                LogService.Error("User was not authorized to perform the following action.", e);
                if (errorConfig.UnauthorizedErrorMethod != null)
                {
                    // The expression tree is compiled on every call, so each unauthorized error
                    // pays the compile cost.
                    await errorConfig.UnauthorizedErrorMethod.Compile().Invoke();
                }
                else
                {
                    DialogService.Toast(errorConfig.UnauthorizedError);
                }
            }
            catch (InvalidOperationException e)
            {
                LogService.Error("User was forbidden to perform the following action.", e);
                // With no handler set, this error is only logged and the user sees nothing.
                if (errorConfig.InvalidOperationErrorMethod != null)
                {
                    await errorConfig.InvalidOperationErrorMethod();
                }
            }

            catch (EvrinorException e) when (e.InnerException != null && e.InnerException is OperationCanceledException)
            {
                LogService.Debug("An OCE/TCE occured, ignoring it in the RunWithGenericErrorHandeling");
            }
            catch (Exception e) when (e is TaskCanceledException || e is OperationCanceledException)
            {
                LogService.Debug("An OCE/TCE occured, ignoring it in the RunWithGenericErrorHandeling");
            }
            catch (Exception e)
            {
                LogService.Error("An generic exception has been caught.", e);
                DialogService.Toast(errorConfig.GenericError);
            }
        }
        protected ErrorConfig CreateDefaultErrorConfig()
        {
            return new ErrorConfig(ConnectionExceptionMessage, UnauthorizedExceptionMessage, ApplicationExceptionMessage);
        }

        /// <summary>
        /// Creates an <see cref="ErrorConfig"/> which can be used as an argument, into <see cref="RunWithGenericErrorHandeling(Func{Task}, ErrorConfig)"/>
        /// </summary>
        /// <param name="connectionMessage">alert message, when the connection to the back-end is lost</param>
        /// <param name="unauthorizedMessage">alert message, when the user is not authorized</param>
        /// <param name="genericMessage">alert message, when any other error occurs</param>
        /// <param name="unauthorizedErrorMethod">action to fired, when user is unauthorized</param>
        /// <param name="invalidOperationErrorMethod">action to fired, when the user is forbidden to perform the action</param>
        protected ErrorConfig CreateErrorConfig(
            string connectionMessage = "",
            string unauthorizedMessage = "",
            string genericMessage = "",
            Expression<Func<Task>> unauthorizedErrorMethod = null,
            Func<Task> invalidOperationErrorMethod = null)
        {
            // Empty or null arguments fall back to the default localized messages, so callers can
            // override just one message.
            return new ErrorConfig(
                string.IsNullOrEmpty(connectionMessage) ? ConnectionExceptionMessage : connectionMessage,
                string.IsNullOrEmpty(unauthorizedMessage) ? UnauthorizedExceptionMessage : unauthorizedMessage,
                string.IsNullOrEmpty(genericMessage) ? ApplicationExceptionMessage : genericMessage,
                unauthorizedErrorMethod) { InvalidOperationErrorMethod = invalidOperationErrorMethod };
        }

        /// <summary>
        /// Subscribe on messages for logout, end to end connection and cache validation.
        /// </summary>
        public virtual void OnMadeVisible()
        {
            LogService.Screen(GetType().Name);
            if (AllowLogoutDetection)
            {
                // Logout messages are received only when AllowLogoutDetection is set; the other
                // two subscriptions are always made.
                _mvxLogoutToken = MessengerService.SubscribeOnMainThread<UserWasLoggedOutMessage>(HandleUserLoggedOutMessage);
            }
            // Each call makes new subscriptions and overwrites the tokens, so OnMadeVisible and
            // OnMadeInvisible must be called in pairs.
            _mvxEndToEndConnectionToken = MessengerService.SubscribeOnMainThread<EndToEndConnectionCheckMessage>(HandleEndToEndConnectionChangeMessage);
            _mvxCacheValidityCheckToken = MessengerService.SubscribeOnMainThread<CacheValidationMessage>(HandleCacheValidationMessage);
        }

        /// <summary>
        /// If the user leaves this views scope the subscriptions of this view should be stopped.
        /// </summary>
        public virtual void OnMadeInvisible()
        {
            // Prevents a native view, from still showing, when user leaves this view
            if (ProgressDialog != null && ProgressDialog.IsShowing)
            {
                // Hides the dialog of a busy call still running, so it does not stay over the next
                // screen.
                ProgressDialog.Hide();
            }

            // Cancel this active ViewModel for other services
            if (_viewModelLifeCycleCanellationTokenSource != null)
            {
                // Cancels every dialog started with the old token, then installs a fresh token for
                // the next time the view is shown.
                _viewModelLifeCycleCanellationTokenSource.Cancel();
                _viewModelLifeCycleCanellationTokenSource = new CancellationTokenSource();
            }
            if (_mvxLogoutToken != null)
            {
                if (MessengerService != null)
                {
                    MessengerService.Unsubscribe<UserWasLoggedOutMessage>(_mvxLogoutToken);
                }
                // The tokens are disposed but not set to null, so a later hide without a new show
                // unsubscribes the old token again.
                _mvxLogoutToken.Dispose();
            }
            if (_mvxEndToEndConnectionToken != null)
            {
                if (MessengerService != null)
                {
                    MessengerService.Unsubscribe<EndToEndConnectionCheckMessage>(_mvxEndToEndConnectionToken);
                }
                _mvxEndToEndConnectionToken.Dispose();
            }

            if (_mvxCacheValidityCheckToken != null)
            {
                if (MessengerService != null)
                {
                    MessengerService.Unsubscribe<CacheValidationMessage>(_mvxCacheValidityCheckToken);
                }
                _mvxCacheValidityCheckToken.Dispose();
            }
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// async void, because the messenger callback returns void; exceptions are caught inside
        /// LogOutUnauthorizedUserWithMessage.
        /// </summary>
        private async void HandleUserLoggedOutMessage(UserWasLoggedOutMessage message)
        {
            await LogOutUnauthorizedUserWithMessage();
        }

        protected async void HandleEndToEndConnectionChangeMessage(EndToEndConnectionCheckMessage message)
        {
            await _endToEndSemaphoreSlim.WaitAsync();
            try
            {
                // Reads the flag under the semaphore, but the value is never used.
                var originatedFromHealthService = message.ConnectionAlive;
            }
            finally
            {
                _endToEndSemaphoreSlim.Release();
            }
        }

        protected async void HandleCacheValidationMessage(CacheValidationMessage message)
        {
            await _cacheValidationSemaphoreSlim.WaitAsync();
            try
            {
                // For example, LastUpdated at 14:05 local time fills the text's placeholder with
                // "14:05". Only the time of day is shown, not the date.
                if (message.LastUpdated != null && message.ShowCacheNotValidMessage)
                {
                    HasPersistentErrorMessage = true;
                    PersistentErrorMessage = string.Format(BaseTextSource.GetText(locCacheOutdated), message.LastUpdated.Value.LocalDateTime.TimeOfDay.ToString(@"hh\:mm"));
                }
                else
                {
                    HasPersistentErrorMessage = false;
                }
            }
            finally
            {
                _cacheValidationSemaphoreSlim.Release();
            }
        }

        protected async Task LogOutUnauthorizedUserWithMessage()
        {
            // Checked before waiting on the semaphore, so calls that arrive during a logout pass
            // this check and wait.
            if (UserLoggedOut)
            {
                LogService.Error("LogOutUnauthorizedUserWithMessage called while user already logged out.");
                return;
            }

            // Loading indicators are hidden first, so the session-expired alert is not covered by
            // a busy dialog.
            DimissAllLoadingIndicators();

            try
            {
                await _logoutSemaphoreSlim.WaitAsync();

                if (UserLoggedOut)
                {
                    return;
                }

                // Show Info when session expired.
                try
                {
                    // An alert that fails or is cancelled must not stop the logout, so its
                    // exceptions are ignored here.
                    await DialogService.AlertAsync(BaseTextSource.GetText(LocUserWasLoggedOutMessage), BaseTextSource.GetText(LocUserWasLoggedOutTitle), cancelToken: _viewModelLifeCycleCanellationTokenSource.Token);
                }
                catch (Exception)
                {
                    // ignored
                }

                await LogOutUser();
            }
            catch (Exception e)
            {
                LogService.Error("Error during executing of the LogOutUnauthorizedUserWithMessage", e);
            }
            finally
            {
                // Always released, even when logout fails, so later logout attempts are never
                // blocked.
                _logoutSemaphoreSlim.Release();
            }
        }

        protected void DimissAllLoadingIndicators()
        {
            if (ProgressDialog != null && ProgressDialog.IsShowing)
            {
                ProgressDialog.Hide();
            }

            IsRefreshing = false;
            IsLoading = false;
        }
    }

    /// <summary>
    /// Service is filled in by property injection after construction, so it is null inside the
    /// constructor.
    /// </summary>
    public abstract class BaseViewModel<TEvrinorService> : BaseViewModel
        where TEvrinorService : class, IEvrinorService
    {
        [MvxInject]
        public TEvrinorService Service { get; set; }
    }

    /// <summary>
    /// TBaseTextSource is not used in this class body.
    /// </summary>
    public abstract class BaseViewModel<TEvrinorService, TBaseTextSource> : BaseViewModel
        where TEvrinorService : class, IEvrinorService
        where TBaseTextSource : class, IMvxViewModel
    {
        [MvxInject]
        public TEvrinorService Service { get; set; }
    }
}
