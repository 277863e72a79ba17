using Android.App;
using Evrinor.Core.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace Evrinor.Ui.Droid.Cloud.Views
{
    /// <summary>
    /// The claimed route: the map screen with the route's toolbar; the route notification opens it.
    /// </summary>
    [Activity(Label = "RouteView", Exported = false)]
    [MvxActivityPresentation]
    public class RouteView : BaseMapsView<RouteViewModel>
    {
        protected override void SetContent()
        {
            SetContentView(Resource.Layout.activity_route);
        }
    }
}
