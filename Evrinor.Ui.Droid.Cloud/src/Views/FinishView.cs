using Android.App;
using Android.OS;
using Evrinor.Core.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace Evrinor.Ui.Droid.Cloud.Views
{
    /// <summary>
    /// The finished route, with the way back to the routes open to claim.
    /// </summary>
    [Activity(Label = "FinishView", Exported = false)]
    [MvxActivityPresentation]
    public class FinishView : BaseActivity<FinishViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_finish);
            SetText(Resource.Id.finish_navigate, ViewModel.BaseTextSource.GetText("NavigateText"));
            SetText(Resource.Id.finish_button, ViewModel.TextSource.GetText("FinishText"));
        }
    }
}
