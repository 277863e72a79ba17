using Android.OS;
using Evrinor.Core.ViewModels;
using MvvmCross;
using MvvmCross.DroidX;
using QualaDor.Plugins.Logger;

namespace Evrinor.Ui.Droid.Cloud
{
    /// <summary>
    /// The app-compat activity the map screens derive from: the MvvmCross setup is ensured before
    /// the view model is taken, and the logger is resolved on first use.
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
    }
}
