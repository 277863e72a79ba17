/*
 * Page navigation contract: Navigate targets a page view model type, optionally with an existing
 * instance, and NavigateBack goes back; both emit a bool result.
 */
using EvriNor.Mobile.Core.ViewModels.Interfaces;
using System;

namespace Courier.Services.Interfaces
{
    public interface INavigationService
    {
        IObservable<bool> Navigate<TViewModel>(TViewModel viewModel = null)
            where TViewModel : class, IPageViewModel;

        IObservable<bool> NavigateBack();
    }
}
