/*
 * Builds a stop page's view model from its stop parameters.
 */
using Courier.Models;
using Courier.ViewModels;

namespace Courier.Factory.ViewModel.Interfaces
{
    public interface IStopViewModelFactory
    {
        StopViewModel CreateStopViewModel(StopParameters stopParameters);
    }
}
