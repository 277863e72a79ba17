/*
 * Forwards stop parameters to the view models factory, which is either injected or resolved from
 * Splat's locator, and returns the stop view model it builds.
 */
using Courier.Factory.ViewModel.Interfaces;
using Courier.Models;
using Courier.ViewModels;
using Splat;

namespace Courier.Factory.ViewModel
{
    public class StopViewModelFactory : IStopViewModelFactory
    {
        private readonly IViewModelsFactory _viewModelsFactory;

        public StopViewModelFactory(IViewModelsFactory viewModelsFactory = null)
        {
            _viewModelsFactory = viewModelsFactory ?? Locator.Current.GetService<IViewModelsFactory>();
        }

        public StopViewModel CreateStopViewModel(StopParameters stopParameters)
            => _viewModelsFactory.CreateStopViewModel(stopParameters);
    }
}
