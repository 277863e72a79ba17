/*
 * Base initialization shared by page view models. It binds the logging service to the view model,
 * builds an exception service from that bound logger and assigns both. On each activation it logs
 * "Activated" and points ReactiveUI's global exception handler at the view model's exception
 * service. It logs "Deactivated" when the activation scope is disposed. Init does this
 * synchronously. InitAsync creates the services on the given scheduler, assigns them on the main
 * thread and shares the completion, so activation work and derived initializers run only after it.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Courier.Factory.Exceptions.Interfaces;
using Courier.ViewModels.Initializers.Interfaces;
using ReactiveUI;
using EvriNor.Mobile.Core.Extensions;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using EvriNor.Mobile.Core.ViewModels.Interfaces;
using Splat;

namespace Courier.ViewModels.Initializers
{
    public class PageViewModelInitializer : IPageViewModelInitializer
    {
        private readonly ILoggingService _loggingService;
        private readonly IExceptionServiceFactory _exceptionServiceFactory;

        public PageViewModelInitializer(
            ILoggingService loggingService = null,
            IExceptionServiceFactory exceptionServiceFactory = null)
        {
            _loggingService = loggingService ?? Locator.Current.GetService<ILoggingService>();
            _exceptionServiceFactory = exceptionServiceFactory ?? Locator.Current.GetService<IExceptionServiceFactory>();
        }

        public void Init(EvriNor.Mobile.Core.ViewModels.Interfaces.IPageViewModel viewModel)
        {
            InitDependencies(viewModel, CreateDependencies(viewModel));
            viewModel.WhenActivated(disposables =>
            {
                InitActivation(viewModel, disposables);
            });
        }

        public IObservable<Unit> InitAsync(IPageViewModel viewModel, IScheduler scheduler)
        {
            // Creation runs on the supplied scheduler, property assignment on the main thread, and
            // downstream work back on the scheduler. PublishLast shares one run and hands its
            // final Unit to each subscriber, so the services are created once however often the
            // page activates.
            var creationInit = Observable.Start(() => CreateDependencies(viewModel), scheduler)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(dependencies => InitDependencies(viewModel, dependencies))
                .ObserveOn(scheduler)
                .Select(_ => Unit.Default)
                .PublishLast()
                .PermanentConnect();

            viewModel.WhenActivated(disposables =>
            {
                // Activation work waits for creationInit, so LoggingService and ExceptionService
                // are set before InitActivation reads them. Disposing the activation scope drops a
                // pending wait.
                creationInit
                    .Do(_ => InitActivation(viewModel, disposables))
                    .Subscribe()
                    .DisposeWith(disposables);
            });

            return creationInit;
        }

        private (IExceptionService, ILoggingService) CreateDependencies(IPageViewModel viewModel)
        {
            // The view model and the exception service receive the bound logger, not the shared
            // _loggingService.
            var loggingService = _loggingService.Bind(viewModel);
            var exceptionService = _exceptionServiceFactory.Create(loggingService);

            return (exceptionService, loggingService);
        }

        private static void InitDependencies(
            IPageViewModel viewModel,
            (IExceptionService exceptionService, ILoggingService loggingService) dependencies)
        {
            viewModel.ExceptionService = dependencies.exceptionService;
            viewModel.LoggingService = dependencies.loggingService;
        }

        private static void InitActivation(IPageViewModel viewModel, CompositeDisposable disposables)
        {
            viewModel.LoggingService.Information("Activated");
            // The handler is global to the app, so the page activated last receives unhandled
            // ReactiveUI exceptions. ExceptionService is read per exception, so a replacement made
            // by a derived initializer takes effect.
            RxApp.DefaultExceptionHandler = Observer.Create<Exception>(e => viewModel.ExceptionService.Handle(e));
            Disposable
                .Create(() => viewModel.LoggingService.Information("Deactivated"))
                .DisposeWith(disposables);
        }
    }
}
