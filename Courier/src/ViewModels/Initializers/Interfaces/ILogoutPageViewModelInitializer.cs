/*
 * Initializes a logout page view model either synchronously through Init or as an observable
 * through InitAsync on a given scheduler.
 */
using Courier.ViewModels.Interfaces;
using System;
using System.Reactive;
using System.Reactive.Concurrency;

namespace Courier.ViewModels.Initializers.Interfaces
{
    public interface ILogoutPageViewModelInitializer
    {
        void Init(ILogoutPageViewModel viewModel);

        IObservable<Unit> InitAsync(ILogoutPageViewModel viewModel, IScheduler scheduler);
    }
}
