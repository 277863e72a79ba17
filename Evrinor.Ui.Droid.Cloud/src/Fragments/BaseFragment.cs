using Android.OS;
using Android.Views;
using Evrinor.Core.ViewModels;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Evrinor.Ui.Droid.Cloud.Fragments
{
    /// <summary>
    /// A reporter screen: its view is the layout FragmentId, bound to the fragment's view model, which
    /// is told when the screen comes to the front and leaves it.
    /// </summary>
    public abstract class BaseFragment<TViewModel> : MvxFragment<TViewModel> where TViewModel : BaseViewModel
    {
        protected abstract int FragmentId { get; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return this.BindingInflate(FragmentId, container, false);
        }

        public override void OnResume()
        {
            base.OnResume();
            ViewModel?.OnMadeVisible();
        }

        public override void OnPause()
        {
            ViewModel?.OnMadeInvisible();
            base.OnPause();
        }
    }
}
