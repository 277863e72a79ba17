using Android.App;
using Android.OS;
using Evrinor.Core.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace Evrinor.Ui.Droid.Cloud.Views
{
    /// <summary>
    /// The service centres the driver may work for; a tap on one chooses it.
    /// </summary>
    [Activity(Label = "ServiceCentresView", Exported = false)]
    [MvxActivityPresentation]
    public class ServiceCentresView : BaseActivity<ServiceCentresViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_service_centres);
            SetText(Resource.Id.service_centres_reload, ViewModel.BaseTextSource.GetText("ReloadText"));
            SetText(Resource.Id.service_centres_logout, ViewModel.BaseTextSource.GetText("LogoutTitle"));
        }
    }
}
