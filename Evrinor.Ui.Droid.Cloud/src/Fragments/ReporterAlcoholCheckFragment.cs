using Android.Runtime;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Evrinor.Core.ViewModels;
using evrinor.core.ViewModels.ReporterViewModels;

namespace Evrinor.Ui.Droid.Cloud.Fragments
{
    /// <summary>
    /// The alcohol check, a multiple-choice question on the same layout. Shown inside the reporter
    /// content frame and added to the back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(ReporterViewModel), FragmentContentId = Resource.Id.reporter_content_frame, AddToBackStack = true)]
    [Register("evrinor.ui.droid.cloud.fragments.ReporterAlcoholCheckFragment")]
    public class ReporterAlcoholCheckFragment : BaseFragment<AlcoholCheckQuestionViewModel>
    {
        protected override int FragmentId => Resource.Layout.fragment_reporter_multiple_choice;
    }
}
