/*
 * Prepares a login page view model. It first runs the shared page initializer, which assigns
 * logging and exception services. It then replaces the exception service with a login-specific one
 * built from the view model's logging service. Init does this synchronously. InitAsync does it
 * through PageViewModelInitializerHelper, which waits for the base work and assigns the handler on
 * the main thread. Constructor arguments left null are resolved from Splat's Locator.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using Courier.Factory.Exceptions.Interfaces;
using Courier.ViewModels.Initializers.Interfaces;
using ReactiveUI;
using Splat;

namespace Courier.ViewModels.Initializers
{
    public class LoginViewModelInitializer : ILoginViewModelInitializer
    {
        private readonly IPageViewModelInitializer _pageViewModelInitializer;
        private readonly ILoginExceptionServiceFactory _loginExceptionServiceFactory;

        public LoginViewModelInitializer(
            IPageViewModelInitializer pageViewModelInitializer = null,
            ILoginExceptionServiceFactory loginExceptionServiceFactory = null)
        {
            _pageViewModelInitializer = pageViewModelInitializer ?? Locator.Current.GetService<IPageViewModelInitializer>();
            _loginExceptionServiceFactory = loginExceptionServiceFactory ?? Locator.Current.GetService<ILoginExceptionServiceFactory>();
        }

        public void Init(EvriNor.Mobile.Core.ViewModels.Interfaces.IPageViewModel viewModel)
        {
            _pageViewModelInitializer.Init(viewModel);
            // Must follow the base Init, because creating the handler reads
            // viewModel.LoggingService, which the base sets. The assignment overwrites the general
            // exception service the base installed.
            InitLoginExceptionHandler(viewModel, CreateLoginExceptionHandler(viewModel));
        }

        public IObservable<Unit> InitAsync(EvriNor.Mobile.Core.ViewModels.Interfaces.IPageViewModel viewModel, IScheduler scheduler)
        {
            return PageViewModelInitializerHelper.InitAsync(
                _pageViewModelInitializer,
                viewModel,
                CreateLoginExceptionHandler,
                InitLoginExceptionHandler,
                scheduler);
        }

        /// <summary>
        /// Uses the logging service the base initializer bound to this view model, so it is valid
        /// only after base initialization.
        /// </summary>
        private Services.Exception.Interfaces.ILoginExceptionService CreateLoginExceptionHandler(EvriNor.Mobile.Core.ViewModels.Interfaces.IPageViewModel viewModel) =>
            _loginExceptionServiceFactory.Create(viewModel.LoggingService);

        /// <summary>
        /// The base activation handler reads ExceptionService at the moment an exception arrives,
        /// so the handler set here is the one used once the page is active.
        /// </summary>
        private static void InitLoginExceptionHandler(
            EvriNor.Mobile.Core.ViewModels.Interfaces.IExceptionHandlingViewModel viewModel,
            EvriNor.Mobile.Core.Services.Exception.Interfaces.IExceptionService loginExceptionService)
        {
            viewModel.ExceptionService = loginExceptionService;
        }
    }
}
