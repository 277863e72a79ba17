using Android.App;
using Android.OS;
using Evrinor.Core.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace Evrinor.Ui.Droid.Cloud.Views
{
    /// <summary>
    /// A stop of the route: its address and parcels; a tap on a parcel opens its questionnaire.
    /// </summary>
    [Activity(Label = "StopView", Exported = false)]
    [MvxActivityPresentation]
    public class StopView : BaseActivity<StopViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_stop);
            SetText(Resource.Id.stop_navigate, ViewModel.BaseTextSource.GetText("NavigateText"));
            SetText(Resource.Id.stop_done, ViewModel.TextSource.GetText("MarkAsDoneText"));
        }
    }
}
