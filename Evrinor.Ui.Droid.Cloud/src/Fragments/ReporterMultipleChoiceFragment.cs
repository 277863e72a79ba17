using Android.Runtime;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Evrinor.Core.ViewModels;

namespace Evrinor.Ui.Droid.Cloud.Fragments
{
    /// <summary>
    /// A multiple-choice question (also the timed one): the options to pick, one or several as the
    /// question allows. Shown inside the reporter content frame and added to the back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(ReporterViewModel), FragmentContentId = Resource.Id.reporter_content_frame, AddToBackStack = true)]
    [Register("evrinor.ui.droid.cloud.fragments.ReporterMultipleChoiceFragment")]
    public class ReporterMultipleChoiceFragment : BaseFragment<MultipleChoiceQuestionViewModel>
    {
        protected override int FragmentId => Resource.Layout.fragment_reporter_multiple_choice;
    }
}
