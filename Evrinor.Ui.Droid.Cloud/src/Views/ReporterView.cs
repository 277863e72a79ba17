using Android.App;
using Android.OS;
using Evrinor.Core.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace Evrinor.Ui.Droid.Cloud.Views
{
    /// <summary>
    /// The questionnaire host: the question fragments are shown in its content and navigation frames.
    /// </summary>
    [Activity(Label = "ReporterView", Exported = false)]
    [MvxActivityPresentation]
    public class ReporterView : BaseFragmentActivity<ReporterViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_reporter);
        }
    }
}
