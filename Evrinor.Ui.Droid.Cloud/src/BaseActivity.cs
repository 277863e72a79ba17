using Android.OS;
using Android.Widget;
using Evrinor.Core.ViewModels;
using MvvmCross;
using MvvmCross.DroidX;
using QualaDor.Plugins.Logger;

namespace Evrinor.Ui.Droid.Cloud
{
    /// <summary>
    /// The app-compat activity the app's screens derive from: the MvvmCross setup is ensured before
    /// the view model is taken, the view model is told when its screen comes to the front and
    /// leaves it and is disposed when the screen closes, and the logger is resolved on first use.
    /// </summary>
    public class BaseActivity<TViewModel> : MvxAppCompatActivity<TViewModel> where TViewModel : BaseViewModel
    {
        private ILogService _logService;
        protected ILogService LogService => _logService = _logService ?? Mvx.Resolve<ILogService>();

        protected override void OnCreate(Bundle bundle)
        {
            MvvmCross.Platforms.Android.Core.MvxAndroidSetupSingleton.EnsureSingletonAvailable(this.ApplicationContext).EnsureInitialized();
            base.OnCreate(bundle);
        }

        protected override void OnResume()
        {
            base.OnResume();
            ViewModel?.OnMadeVisible();
        }

        protected override void OnPause()
        {
            ViewModel?.OnMadeInvisible();
            base.OnPause();
        }

        /// <summary>
        /// A screen closed for good disposes its view model, which ends its subscriptions.
        /// </summary>
        protected override void OnDestroy()
        {
            if (IsFinishing)
            {
                ViewModel?.Dispose();
            }

            base.OnDestroy();
        }

        /// <summary>
        /// Shows a text of the view model's language files on a view of the screen.
        /// </summary>
        protected void SetText(int viewId, string text) => FindViewById<TextView>(viewId).Text = text;
    }
}
