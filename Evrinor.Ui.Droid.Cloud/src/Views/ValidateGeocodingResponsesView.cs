using Android.App;
using Android.OS;
using Evrinor.Core.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace Evrinor.Ui.Droid.Cloud.Views
{
    /// <summary>
    /// The addresses the geocoding found; a tap chooses one, which the button then stores.
    /// </summary>
    [Activity(Label = "ValidateGeocodingResponsesView", Exported = false)]
    [MvxActivityPresentation]
    public class ValidateGeocodingResponsesView : BaseActivity<ValidateGeocodingResponsesViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_validate_geocoding);
        }
    }
}
