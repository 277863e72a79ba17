using Android.App;
using Android.OS;
using Evrinor.Core.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace Evrinor.Ui.Droid.Cloud.Views
{
    /// <summary>
    /// The route's start or end location, which the driver may navigate to or change.
    /// </summary>
    [Activity(Label = "StartEndLocationView", Exported = false)]
    [MvxActivityPresentation]
    public class StartEndLocationView : BaseActivity<StartEndLocationViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_start_end_location);
            SetText(Resource.Id.start_end_navigate, ViewModel.BaseTextSource.GetText("NavigateText"));
            SetText(Resource.Id.start_end_edit, ViewModel.TextSource.GetText("EditAddressText"));
        }
    }
}
