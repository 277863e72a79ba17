// Stand-in for MvvmCross's navigation service and its view-presenter seam. Navigating builds the
// view model through the application's locator (the IoC), runs its lifecycle, and hands the
// request to the registered IMvxViewPresenter; with no presenter the view model still runs.
using System;
using System.Threading.Tasks;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Presenters
{
    /// <summary>Shows and removes views; a platform host registers one in the IoC.</summary>
    public interface IMvxViewPresenter
    {
        /// <summary>The request is an MvxViewModelInstanceRequest carrying the started view model.</summary>
        Task<bool> Show(MvxViewModelRequest request);
        Task<bool> ChangePresentation(MvxPresentationHint hint);
        Task<bool> Close(IMvxViewModel viewModel);
    }
}

namespace MvvmCross.Navigation
{
    public interface IMvxNavigationService
    {
        Task<bool> Navigate(Type viewModelType, IMvxBundle presentationBundle = null);
        Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null) where TViewModel : IMvxViewModel;
        Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null) where TViewModel : IMvxViewModel<TParameter>;
        Task<bool> Close(IMvxViewModel viewModel);
        Task<bool> ChangePresentation(MvxPresentationHint hint);
    }

    /// <summary>
    /// Navigate answers the presenter's result, or true with no presenter. Close and
    /// ChangePresentation answer false with no presenter, as nothing was shown to change.
    /// </summary>
    public class MvxNavigationService : IMvxNavigationService
    {
        public async Task<bool> Navigate(Type viewModelType, IMvxBundle presentationBundle = null)
        {
            var viewModel = await FindLocator(viewModelType).Load(viewModelType, null, null);
            return await Show(viewModel, presentationBundle);
        }

        public Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null) where TViewModel : IMvxViewModel
            => Navigate(typeof(TViewModel), presentationBundle);

        public async Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null)
            where TViewModel : IMvxViewModel<TParameter>
        {
            var viewModel = await FindLocator(typeof(TViewModel)).Load(typeof(TViewModel), param, null, null);
            return await Show(viewModel, presentationBundle);
        }

        public Task<bool> Close(IMvxViewModel viewModel)
            => Mvx.TryResolve(out IMvxViewPresenter presenter) ? presenter.Close(viewModel) : Task.FromResult(false);

        public Task<bool> ChangePresentation(MvxPresentationHint hint)
            => Mvx.TryResolve(out IMvxViewPresenter presenter) ? presenter.ChangePresentation(hint) : Task.FromResult(false);

        private static IMvxViewModelLocator FindLocator(Type viewModelType)
        {
            var request = new MvxViewModelRequest(viewModelType);
            return Mvx.TryResolve(out IMvxViewModelLocatorCollection locators)
                ? locators.FindViewModelLocator(request)
                : new MvxDefaultViewModelLocator();
        }

        private static Task<bool> Show(IMvxViewModel viewModel, IMvxBundle presentationBundle)
        {
            var request = new MvxViewModelInstanceRequest(viewModel, null, presentationBundle);
            return Mvx.TryResolve(out IMvxViewPresenter presenter) ? presenter.Show(request) : Task.FromResult(true);
        }
    }
}
