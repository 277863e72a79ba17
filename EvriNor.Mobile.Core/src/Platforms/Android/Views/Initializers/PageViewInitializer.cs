using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using EvriNor.Mobile.Core.Extensions;
using EvriNor.Mobile.Core.Initializers.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using EvriNor.Mobile.Core.ViewModels.Interfaces;
using EvriNor.Mobile.Core.Views.Interfaces;
using ReactiveUI;
using Splat;

namespace EvriNor.Mobile.Core.Platforms.Android.Views.Initializers
{
    /// <summary>
    /// Gives each screen a logging service bound to it and, while the screen is active, shows the
    /// error messages of its view model's exception service.
    /// </summary>
    public class PageViewInitializer : IPageViewInitializer
    {
        // A screen is initialised again each time its view is created again; its activation handler is registered once.
        private static readonly ConditionalWeakTable<object, object> ActivatedViews = new();

        private readonly ILoggingService _loggingService;
        private readonly IAlertService _alertService;

        public PageViewInitializer(ILoggingService loggingService = null, IAlertService alertService = null)
        {
            _loggingService = loggingService ?? Locator.Current.GetService<ILoggingService>();
            _alertService = alertService ?? Locator.Current.GetService<IAlertService>();
        }

        public IObservable<Unit> InitAsync<TViewModel>(IPageView<TViewModel> viewFor, IScheduler scheduler = null)
            where TViewModel : class
        {
            scheduler ??= RxApp.TaskpoolScheduler;

            // The logger is built on the given scheduler and assigned on the main thread; the
            // result is published once and replayed to each activation.
            var creationInit = Observable.Start(() => _loggingService.Bind(viewFor), scheduler)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(loggingService => viewFor.LoggingService = loggingService)
                .ObserveOn(scheduler)
                .Select(_ => Unit.Default)
                .PublishLast()
                .PermanentConnect();

            if (!ActivatedViews.TryAdd(viewFor, null))
            {
                return creationInit;
            }

            viewFor.WhenActivated(disposables =>
            {
                creationInit
                    .Do(_ => viewFor.LoggingService.Information("Activated"))
                    .Subscribe()
                    .DisposeWith(disposables);

                // Follows the view model and its exception service as they are replaced.
                viewFor.WhenAnyValue(view => view.ViewModel)
                    .Select(viewModel => viewModel is IExceptionHandlingViewModel exceptionHandling
                        ? exceptionHandling.WhenAnyValue(x => x.ExceptionService)
                        : Observable.Return<EvriNor.Mobile.Core.Services.Exception.Interfaces.IExceptionService>(null))
                    .Switch()
                    .Select(exceptionService => exceptionService?.ErrorMessages ?? Observable.Empty<string>())
                    .Switch()
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .SelectMany(message => _alertService.ShowMessage(message))
                    .Subscribe()
                    .DisposeWith(disposables);

                Disposable
                    .Create(() => viewFor.LoggingService?.Information("Deactivated"))
                    .DisposeWith(disposables);
            });

            return creationInit;
        }
    }
}
