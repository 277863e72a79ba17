using Android.App;
using Android.OS;
using Android.Widget;
using Evrinor.Core.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace Evrinor.Ui.Droid.Cloud.Views
{
    /// <summary>
    /// The routes open to claim, filtered by the search text; a tap on one claims and opens it.
    /// </summary>
    [Activity(Label = "AvailableRoutesView", Exported = false)]
    [MvxActivityPresentation]
    public class AvailableRoutesView : BaseActivity<AvailableRoutesViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_available_routes);
            FindViewById<EditText>(Resource.Id.available_routes_search).Hint = ViewModel.TextSource.GetText("SearchHint");
            SetText(Resource.Id.available_routes_reload, ViewModel.BaseTextSource.GetText("ReloadText"));
            SetText(Resource.Id.available_routes_logout, ViewModel.BaseTextSource.GetText("LogoutTitle"));

            // The tapped route is the selected one (the list's SelectedItem binding) before it is opened.
            FindViewById<ListView>(Resource.Id.available_routes_list).ItemClick += (sender, e) => ViewModel.SelectRoute.Execute(null);
        }
    }
}
