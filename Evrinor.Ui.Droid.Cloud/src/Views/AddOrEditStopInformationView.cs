/*
 * Sets up the address form for a stop or for the route's start or end location. After the base
 * setup, it inflates the layout and gives each of the five address fields its hint text, looked up
 * by key from the view model's text source.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Evrinor.Core.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace Evrinor.Ui.Droid.Cloud.Views
{
    /// <summary>
    /// The address of a new or uncleansed stop, or of the start or end location, to look up.
    /// </summary>
    [Activity(Label = "AddOrEditStopInformationView", Exported = false)]
    [MvxActivityPresentation]
    public class AddOrEditStopInformationView : BaseActivity<AddOrEditStopInformationViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // FindViewById finds these fields only once the layout is inflated. Before that it
            // returns null, and setting Hint would throw.
            SetContentView(Resource.Layout.activity_add_or_edit_stop);
            FindViewById<EditText>(Resource.Id.add_stop_street).Hint = ViewModel.TextSource.GetText("StreetHint");
            FindViewById<EditText>(Resource.Id.add_stop_house_number).Hint = ViewModel.TextSource.GetText("HouseNumberHint");
            FindViewById<EditText>(Resource.Id.add_stop_addition).Hint = ViewModel.TextSource.GetText("HouseNumberAdditionHint");
            FindViewById<EditText>(Resource.Id.add_stop_zipcode).Hint = ViewModel.TextSource.GetText("ZipcodeHint");
            FindViewById<EditText>(Resource.Id.add_stop_city).Hint = ViewModel.TextSource.GetText("CityHint");
        }
    }
}
