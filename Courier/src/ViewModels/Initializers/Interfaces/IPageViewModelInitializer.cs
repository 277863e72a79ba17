/*
 * Initializes any page view model, either directly with Init or asynchronously with InitAsync on
 * the scheduler passed in.
 */
using EvriNor.Mobile.Core.ViewModels.Interfaces;
using System;
using System.Reactive;
using System.Reactive.Concurrency;

namespace Courier.ViewModels.Initializers.Interfaces
{
    public interface IPageViewModelInitializer
    {
        void Init(IPageViewModel viewModel);
        IObservable<Unit> InitAsync(IPageViewModel viewModel, IScheduler scheduler);
    }
}
