/*
 * Chains a page-specific dependency after the base asynchronous page initialization. Once the base
 * emits, it builds the dependency from the view model, assigns it on the main thread and returns
 * to the given scheduler. It shares a single result, so specific initializers can replace the
 * exception service only after LoggingService exists.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Courier.ViewModels.Initializers.Interfaces;
using ReactiveUI;
using EvriNor.Mobile.Core.Extensions;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using EvriNor.Mobile.Core.ViewModels.Interfaces;
using Splat;

namespace Courier.ViewModels.Initializers
{
    public static class PageViewModelInitializerHelper
    {
        public static IObservable<Unit> InitAsync<TViewModel, TDependency>(
            IPageViewModelInitializer pageViewModelInitializer,
            TViewModel viewModel,
            Func<TViewModel, TDependency> dependencyFactory,
            Action<TViewModel, TDependency> dependencyInitializer,
            IScheduler scheduler)
            where TViewModel : IPageViewModel =>
            pageViewModelInitializer.InitAsync(viewModel, scheduler)
                .Select(_ => dependencyFactory.Invoke(viewModel))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(handler => dependencyInitializer.Invoke(viewModel, handler))
                .ObserveOn(scheduler)
                .Select(_ => Unit.Default)
                .PublishLast()
                .PermanentConnect();
    }
}
