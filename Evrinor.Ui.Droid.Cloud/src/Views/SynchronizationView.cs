using Android.App;
using Android.OS;
using Evrinor.Core.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace Evrinor.Ui.Droid.Cloud.Views
{
    /// <summary>
    /// The route's last step: what is still queued is sent and the route is finished.
    /// </summary>
    [Activity(Label = "SynchronizationView", Exported = false)]
    [MvxActivityPresentation]
    public class SynchronizationView : BaseActivity<SynchronizationViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_synchronization);
            SetText(Resource.Id.synchronization_finish, ViewModel.TextSource.GetText("FinishRouteText"));
        }
    }
}
