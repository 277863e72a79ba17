using Android.App;
using Evrinor.Core.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace Evrinor.Ui.Droid.Cloud.Views
{
    /// <summary>
    /// The claimed route: the map screen with the route's toolbar and its stops, tangling legs and end
    /// location, a tap on one opening it; the route notification opens it.
    /// </summary>
    [Activity(Label = "RouteView", Exported = false)]
    [MvxActivityPresentation]
    public class RouteView : BaseMapsView<RouteViewModel>
    {
        protected override void SetContent()
        {
            SetContentView(Resource.Layout.activity_route);
            SetText(Resource.Id.route_navigate, ViewModel.BaseTextSource.GetText("NavigateText"));
            SetText(Resource.Id.route_reload, ViewModel.BaseTextSource.GetText("ReloadText"));
            SetText(Resource.Id.route_release, ViewModel.BaseTextSource.GetText("ReleaseRouteTitle"));
        }
    }
}
