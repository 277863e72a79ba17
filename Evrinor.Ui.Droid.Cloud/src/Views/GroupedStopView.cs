/*
 * Sets up the grouped-stop screen. After inflating the layout, it gives the four buttons their
 * captions: three from the screen's own text source, and the navigate caption from the shared base
 * text source.
 */
using Android.App;
using Android.OS;
using Evrinor.Core.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace Evrinor.Ui.Droid.Cloud.Views
{
    /// <summary>
    /// A stop whose parcels are handled together: the selected parcels share one questionnaire.
    /// </summary>
    [Activity(Label = "GroupedStopView", Exported = false)]
    [MvxActivityPresentation]
    public class GroupedStopView : BaseActivity<GroupedStopViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_grouped_stop);
            SetText(Resource.Id.grouped_stop_select_all, ViewModel.TextSource.GetText("SelectAllText"));
            SetText(Resource.Id.grouped_stop_fill_in, ViewModel.TextSource.GetText("FillInSurveyText"));
            // This is the same NavigateText key from BaseTextSource that the route, stop and
            // start-end screens use for their navigate buttons.
            SetText(Resource.Id.grouped_stop_navigate, ViewModel.BaseTextSource.GetText("NavigateText"));
            SetText(Resource.Id.grouped_stop_done, ViewModel.TextSource.GetText("MarkAsDoneText"));
        }
    }
}
