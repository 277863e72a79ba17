using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Evrinor.Core.Validation;
using Evrinor.Core.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace Evrinor.Ui.Droid.Cloud.Views
{
    /// <summary>
    /// The app's start: user name, password and domain, and the language the texts are shown in.
    /// </summary>
    [Activity(Label = "LoginView", Exported = false)]
    [MvxActivityPresentation]
    public class LoginView : BaseActivity<LoginViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_login);
            ShowErrorWhenChecked(ViewModel.Username, Resource.Id.login_username_error);
            ShowErrorWhenChecked(ViewModel.Password, Resource.Id.login_password_error);
            ShowErrorWhenChecked(ViewModel.Domain, Resource.Id.login_domain_error);
        }

        /// <summary>
        /// A field's error text shows once a login attempt has checked the field and found it empty.
        /// </summary>
        private void ShowErrorWhenChecked(ValidatableString field, int errorId)
        {
            var error = FindViewById<TextView>(errorId);
            void Update() => error.Visibility = field.Validated && field.IsNotValid ? ViewStates.Visible : ViewStates.Gone;
            field.PropertyChanged += (sender, e) => Update();
            Update();
        }
    }
}
