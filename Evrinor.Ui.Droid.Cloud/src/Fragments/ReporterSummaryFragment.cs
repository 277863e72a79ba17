/*
 * Displays the reporter summary for a FilledInQuestionsViewModel, using the summary layout inside
 * the reporter content frame and joining the back stack.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Evrinor.Core.ViewModels;

namespace Evrinor.Ui.Droid.Cloud.Fragments
{
    [MvxFragmentPresentation(typeof(ReporterViewModel), FragmentContentId = Resource.Id.reporter_content_frame, AddToBackStack = true)]
    [Register("evrinor.ui.droid.cloud.fragments.ReporterSummaryFragment")]
    public class ReporterSummaryFragment : BaseFragment<FilledInQuestionsViewModel>
    {
        protected override int FragmentId => Resource.Layout.fragment_reporter_summary;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Only delegates to the base implementation.
            return base.OnCreateView(inflater, container, savedInstanceState);
        }
    }
}
