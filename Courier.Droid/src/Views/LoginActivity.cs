/*
 * Runs the login screen: it builds a LoginViewModel, lays the screen out edge to edge, wires
 * keyboard and visual feedback, binds the fields and commands, and routes navigation requests to
 * other activities. Setup in OnCreate happens in two parts. Views and the view model are prepared
 * directly, and the remaining work is chained onto CreationInit as main-thread steps.
 * CreateViewModel and OnSaveInstanceState share the UsernameKey bundle entry, so a typed username
 * outlives the activity being recreated. The insets listener pads the busy overlay above the
 * navigation bar.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content;
using Courier.Resources;
using Courier.ViewModels;
using ReactiveUI;
using ReactiveUI.AndroidX;
using EvriNor.Mobile.Core.ViewModels.Interfaces;
using static Android.Views.Keycode;

namespace Courier.Droid.Views
{
    /// <summary>
    /// Orientation and screen-size changes are declared as handled here, so rotation calls
    /// OnConfigurationChanged instead of recreating the activity.
    /// </summary>
    [Android.App.Activity(
        Theme = "@style/LoginTheme",
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize,
        WindowSoftInputMode = SoftInput.AdjustResize
    )]
    public class LoginActivity : BaseCourierActivity<LoginViewModel>, View.IOnApplyWindowInsetsListener
    {
        /// <summary>
        /// Bundle key that OnSaveInstanceState writes a non-blank username under and
        /// CreateViewModel reads it back from.
        /// </summary>
        private const string UsernameKey = "Username";

        /// <summary>
        /// Tint for a field's icon while the field has text; _inputHint is the tint while it is
        /// empty.
        /// </summary>
        private ColorStateList _input;
        private ColorStateList _inputHint;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Phones are held in portrait, and tablets keep free rotation.
            if (!IsTablet)
                LockRotation(Orientation.Portrait);

            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_login);
            // WireUpControls fills the private view properties below by matching their names to
            // layout ids, so it has to follow SetContentView and come before any use of those
            // views.
            this.WireUpControls();
            ViewModel = CreateViewModel(savedInstanceState);

            RootLayout.SetOnApplyWindowInsetsListener(this);
            // On API 30 and above the window is told not to fit system windows, and older versions
            // get the same edge-to-edge layout through the fullscreen and stable flags; either way
            // insets reach OnApplyWindowInsets.
            if ((int) Build.VERSION.SdkInt >= 30)
                Window?.SetDecorFitsSystemWindows(false);
            else
                RootLayout.SystemUiVisibility = (StatusBarVisibility) (SystemUiFlags.LayoutFullscreen | SystemUiFlags.LayoutStable);

            _input = ContextCompat.GetColorStateList(this, Resource.Color.secondary);
            _inputHint = ContextCompat.GetColorStateList(this, Resource.Color.hint);

            TitleText.Text = AppResources.LoginTitle;
            SubtitleText.Text = AppResources.LoginSubtitle;
            LoginButton.Text = AppResources.LoginButtonText;
            ForgotPasswordButton.Text = AppResources.ForgotPasswordText;
            Username.Hint = AppResources.UsernamePlaceholder;
            Password.Hint = AppResources.PasswordPlaceholder;

            // Setup runs in three stages on the main thread: the version text, the event
            // subscriptions, then the bindings. The bindings come last, after the subscriptions are
            // set up.
            CreationInit
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(_ =>
                {
                    try
                    {
                        // If the package lookup throws NameNotFoundException, the error is logged
                        // and the version text keeps whatever the layout gave it.
                        VersionText.Text = PackageManager.GetPackageInfo(PackageName, (PackageInfoFlags) 0).VersionName;
                    }
                    catch (PackageManager.NameNotFoundException e)
                    {
                        LoggingService.Error(e, "Failed get app version");
                    }
                })
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(__ =>
                {
                    // Focus landing on the container itself, not on a field, hides the soft
                    // keyboard.
                    Container
                        .Events()
                        .FocusChange
                        .Where(eventArgs => eventArgs.HasFocus)
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .Do(_ => {
                            Utils.HideKeyboard(RootLayout);
                        })
                        .Subscribe();

                    // Either the IME Next action or a hardware Enter key moves focus from the
                    // username field to the password field.
                    Username.Events()
                        .EditorAction
                        .Select(eventArgs =>
                            eventArgs.ActionId == ImeAction.Next ||
                            eventArgs.Event?.KeyCode == Enter)
                        .Where(keyboardEnterPressed => keyboardEnterPressed)
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .Do(_ => Password.RequestFocus())
                        .Subscribe();

                    // Done or Enter attempts a login. The current CanExecute value is read once
                    // and the command runs only if it is true. Switch drops the previous attempt's
                    // inner sequence when a new keypress arrives. Errors go to ExceptionService
                    // and are replaced with Unit, so this subscription survives a failed login. A
                    // null ViewModel falls back to a single Unit.
                    Password.Events()
                        .EditorAction
                        .Select(eventArgs =>
                            eventArgs.ActionId == ImeAction.Done ||
                            eventArgs.Event?.KeyCode == Enter)
                        .Where(keyboardEnterPressed => keyboardEnterPressed)
                        .Select(keyboardEnterPressed => ViewModel?.LoginCommand.CanExecute
                            .Take(1)
                            .Where(canExecute => canExecute)
                            .ObserveOn(RxApp.MainThreadScheduler)
                            .SelectMany(_ => ViewModel?.LoginCommand.Execute() ?? Observable.Return(Unit.Default))
                            .Catch<Unit, Exception>(e =>
                            {
                                ViewModel?.ExceptionService?.Handle(e);
                                return Observable.Return(Unit.Default);
                            }) ?? Observable.Return(Unit.Default))
                        .Switch()
                        .Subscribe();

                    // The button is dimmed to 0.8 alpha whenever the login command cannot execute,
                    // and is fully opaque otherwise.
                    this.WhenAnyObservable(x => x.ViewModel.LoginCommand.CanExecute)
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .Do(can => { LoginButton.Alpha = can ? 1f : 0.8f; })
                        .Subscribe();

                    // A null or empty username, for example "", gives the hint tint, and any text
                    // gives the input tint; the password pipeline below works the same way.
                    this.WhenAnyValue(x => x.ViewModel.Username)
                        .Select(username => !string.IsNullOrEmpty(username))
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .Do(hasUsername => { Utils.SetCompoundDrawableTintList(Username, hasUsername ? _input : _inputHint); })
                        .Subscribe();

                    this.WhenAnyValue(x => x.ViewModel.Password)
                        .Select(password => !string.IsNullOrEmpty(password))
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .Do(hasPassword => { Utils.SetCompoundDrawableTintList(Password, hasPassword ? _input : _inputHint); })
                        .Subscribe();
                })
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(_ => {
                    // These are two-way bindings, so text typed in the fields updates the view
                    // model and view model changes update the fields.
                    this.Bind(ViewModel, x => x.Username, x => x.Username.Text);
                    this.Bind(ViewModel, x => x.Password, x => x.Password.Text);

                    this.BindCommand(ViewModel, x => x.ForgotPasswordCommand, x => x.ForgotPasswordButton);

                    // The overlay is visible only while LoginCommand is executing, and is gone
                    // otherwise.
                    this.WhenAnyObservable(x => x.ViewModel.LoginCommand.IsExecuting)
                        .Select(isLoginExecuting => isLoginExecuting ? ViewStates.Visible : ViewStates.Gone)
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .BindTo(this, x => x.Overlay.Visibility);

                    this.BindCommand(ViewModel, x => x.LoginCommand, x => x.LoginButton);
                })
                .Subscribe();
        }

        /// <summary>
        /// Navigating to MainViewModel starts MainActivity with ClearTask and NewTask, leaving the
        /// login screen out of the back stack. A PasswordResetViewModel instance is handed to
        /// PasswordResetActivity's intent. Every other type goes to the base implementation.
        /// </summary>
        public override IObservable<bool> Navigate<TNavigateViewModel>(TNavigateViewModel viewModel)
        {
            if (typeof(TNavigateViewModel) == typeof(MainViewModel))
            {
                return Observable.Start(() =>
                {
                    var intent = new Android.Content.Intent(this, typeof(MainActivity));
                    intent.SetFlags(Android.Content.ActivityFlags.ClearTask | Android.Content.ActivityFlags.NewTask);
                    StartActivity(intent);

                    return true;
                });
            }

            if (viewModel is PasswordResetViewModel passwordResetViewModel)
                return Observable.Start(() =>
                {
                    StartActivity(PasswordResetActivity.CreateIntent(this, passwordResetViewModel));

                    return true;
                });

            return base.Navigate(viewModel);
        }

        /// <summary>
        /// The username is taken from the bundle only when the key is present; a first launch or a
        /// missing key leaves it null.
        /// </summary>
        private LoginViewModel CreateViewModel(Bundle bundle) => new LoginViewModel()
        {
            Username = bundle != null && bundle.ContainsKey(UsernameKey)
                ? bundle.GetString(UsernameKey)
                : null
        };


        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            // Only non-blank usernames are stored, so a whitespace-only entry is restored as null.
            if (!string.IsNullOrWhiteSpace(ViewModel?.Username))
                outState.PutString(UsernameKey, ViewModel?.Username);
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            // Rotation no longer recreates the activity, so the portrait lock is reapplied here
            // after each handled change.
            if (!IsTablet)
                LockRotation(Orientation.Portrait);
        }

        private TextView TitleText { get; set; }
        private TextView SubtitleText { get; set; }
        private EditText Username { get; set; }
        private EditText Password { get; set; }
        private Button LoginButton { get; set; }
        private TextView VersionText { get; set; }
        private FrameLayout Overlay { get; set; }
        private FrameLayout RootLayout { get; set; }
        private ConstraintLayout Container { get; set; }
        private Button ForgotPasswordButton { get; set; }

        public WindowInsets OnApplyWindowInsets(View v, WindowInsets insets)
        {
            // Only the navigation bar inset is used here, and the status bar inset is ignored.
            var (statusBarInset, navBarInset) = Utils.GetSystemInsets(insets);

            Utils.SetBottomPadding(Overlay, navBarInset);

            // The insets are returned unchanged after padding the overlay.
            return insets;
        }
    }
}
