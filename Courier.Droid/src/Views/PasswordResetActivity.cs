/*
 * This activity rebuilds its view model from the user name passed in the intent and binds the
 * field and button to it. Each true result of the reset command closes the activity.
 */
using System;
using System.Reactive.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Courier.Resources;
using Courier.ViewModels;
using ReactiveUI;

namespace Courier.Droid.Views
{
    /// <summary>
    /// Asks for the user name and sends a password reset for it; the screen closes once the reset
    /// has been sent.
    /// </summary>
    [Activity(Theme = "@style/LoginTheme")]
    public class PasswordResetActivity : BaseCourierActivity<PasswordResetViewModel>
    {
        private const string UsernameKey = "Username";

        /// <summary>
        /// Only the user name goes into the intent; the view model itself is not passed on.
        /// </summary>
        public static Intent CreateIntent(Context context, PasswordResetViewModel viewModel) =>
            new Intent(context, typeof(PasswordResetActivity)).PutExtra(UsernameKey, viewModel?.Username);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The view model is made again from the extra, which is null when the intent has none.
            ViewModel = new PasswordResetViewModel(Intent?.GetStringExtra(UsernameKey));
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_password_reset);
            // Fills the Username and ResetPasswordButton properties by matching their names to
            // view ids in the inflated layout.
            this.WireUpControls();

            Username.Hint = AppResources.UsernamePlaceholder;
            ResetPasswordButton.Text = AppResources.ForgotPasswordText;

            this.WhenActivated(disposables =>
            {
                disposables.Add(this.Bind(ViewModel, x => x.Username, x => x.Username.Text));
                disposables.Add(this.BindCommand(ViewModel, x => x.ResetPasswordCommand, x => x.ResetPasswordButton));
                // A false result keeps the screen open. Finish runs on the main thread because the
                // command may complete elsewhere.
                disposables.Add(this.WhenAnyObservable(x => x.ViewModel.ResetPasswordCommand)
                    .Where(sent => sent)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(_ => Finish()));
            });
        }

        private EditText Username { get; set; }

        private Button ResetPasswordButton { get; set; }
    }
}
