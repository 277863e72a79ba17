/*
 * Prepares a logout page view model. After the shared page initialization, it builds an authorized
 * exception service from the view model's logging service and initializes that service with the
 * logout service. It then gives both services to the view model. Init runs these steps
 * synchronously. InitAsync runs them through PageViewModelInitializerHelper, so they follow the
 * base asynchronous initialization and the assignment happens on the main thread. Constructor
 * arguments left null are resolved from Splat's Locator.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Courier.Factory.Exceptions.Interfaces;
using Courier.ViewModels.Initializers.Interfaces;
using Courier.ViewModels.Interfaces;
using ReactiveUI;
using Splat;
using IExceptionHandlingViewModel = EvriNor.Mobile.Core.ViewModels.Interfaces.IExceptionHandlingViewModel;
using ILoggingViewModel = EvriNor.Mobile.Core.ViewModels.Interfaces.ILoggingViewModel;
using IPageViewModel = EvriNor.Mobile.Core.ViewModels.Interfaces.IPageViewModel;
using ExceptionService = Courier.Services.Exception.Interfaces;
using LoggingService = EvriNor.Mobile.Core.Services.Interfaces;
using ServiceAuth = Courier.Services.Auth.Interfaces;

namespace Courier.ViewModels.Initializers
{
    public class LogoutPageViewModelInitializer : ILogoutPageViewModelInitializer
    {
        private readonly ServiceAuth.ILogoutService _logoutService;
        private readonly IPageViewModelInitializer _pageViewModelInitializer;
        private readonly IAuthorizedExceptionServiceFactory _authorizedExceptionServiceFactory;

        public LogoutPageViewModelInitializer(
            IPageViewModelInitializer pageViewModelInitializer = null,
            ServiceAuth.ILogoutService logoutService = null,
            IAuthorizedExceptionServiceFactory authorizedExceptionServiceFactory = null)
        {
            _pageViewModelInitializer = pageViewModelInitializer ?? Locator.Current.GetService<IPageViewModelInitializer>();
            _logoutService = logoutService ?? Locator.Current.GetService<ServiceAuth.ILogoutService>();
            _authorizedExceptionServiceFactory = authorizedExceptionServiceFactory ?? Locator.Current.GetService<IAuthorizedExceptionServiceFactory>();
        }

        public void Init(ILogoutPageViewModel viewModel)
        {
            _pageViewModelInitializer.Init(viewModel);
            // Runs after the base Init because the factory needs viewModel.LoggingService. The
            // base exception service is then replaced.
            InitDependencies(viewModel, CreateDependencies(viewModel.LoggingService));
        }

        public IObservable<Unit> InitAsync(ILogoutPageViewModel viewModel, IScheduler scheduler)
        {
            return PageViewModelInitializerHelper.InitAsync(
                _pageViewModelInitializer,
                viewModel,
                (ILogoutPageViewModel initializedViewModel) => CreateDependencies(viewModel.LoggingService),
                InitDependencies,
                scheduler);
        }

        private ExceptionService.IAuthorizedExceptionService CreateDependencies(LoggingService.ILoggingService loggingService) =>
            _authorizedExceptionServiceFactory.Create(loggingService);

        private void InitDependencies(ILogoutPageViewModel viewModel, ExceptionService.IAuthorizedExceptionService exceptionService)
        {
            // The exception service is initialized with the logout service before the view model
            // receives it. One logout service instance is shared by both.
            exceptionService.Init(_logoutService);
            viewModel.LogoutService = _logoutService;
            viewModel.ExceptionService = exceptionService;
        }
    }
}
