using System;
using System.Reactive;
using System.Reactive.Concurrency;
using Courier.Factory.Exceptions.Interfaces;
using Courier.ViewModels.Initializers.Interfaces;
using ReactiveUI;
using Splat;
using IPageViewModel = EvriNor.Mobile.Core.ViewModels.Interfaces.IPageViewModel;
using ExceptionService = Courier.Services.Exception.Interfaces;
using ViewModelInterface = Courier.ViewModels.Interfaces;
using Core = EvriNor.Mobile.Core.Services.Exception.Interfaces;

namespace Courier.ViewModels.Initializers
{
    /// <summary>
    /// Prepares a password-reset page view model. It runs the shared page initializer, then
    /// replaces the general exception service with a password-reset one built from the view model's
    /// logging service. Init does both steps synchronously. InitAsync chains the replacement after
    /// the base asynchronous initialization through PageViewModelInitializerHelper, which makes the
    /// assignment on the main thread. Constructor arguments left null come from Splat's Locator.
    /// </summary>
    public class PasswordResetPageViewModelInitializer : IPasswordResetPageViewModelInitializer
    {
        private readonly IPageViewModelInitializer _pageViewModelInitializer;
        private readonly IPasswordResetExceptionServiceFactory _passwordResetExceptionServiceFactory;

        public PasswordResetPageViewModelInitializer(
            IPageViewModelInitializer pageViewModelInitializer = null,
            IPasswordResetExceptionServiceFactory passwordResetExceptionServiceFactory = null)
        {
            _pageViewModelInitializer = pageViewModelInitializer ?? Locator.Current.GetService<IPageViewModelInitializer>();
            _passwordResetExceptionServiceFactory = passwordResetExceptionServiceFactory ?? Locator.Current.GetService<IPasswordResetExceptionServiceFactory>();
        }

        public void Init(IPageViewModel viewModel)
        {
            _pageViewModelInitializer.Init(viewModel);
            // Order matters: the base Init sets LoggingService, which CreateExceptionHandler
            // reads. The assignment then overwrites the exception service the base assigned.
            InitExceptionHandler(viewModel, CreateExceptionHandler(viewModel));
        }

        public IObservable<Unit> InitAsync(IPageViewModel viewModel, IScheduler scheduler)
        {
            return PageViewModelInitializerHelper.InitAsync(
                _pageViewModelInitializer,
                viewModel,
                CreateExceptionHandler,
                InitExceptionHandler,
                scheduler);
        }

        /// <summary>
        /// Reads the logging service bound by the base initializer, so calling this before base
        /// initialization would pass whatever LoggingService held then.
        /// </summary>
        private ExceptionService.IPasswordResetExceptionService CreateExceptionHandler(IPageViewModel viewModel) =>
            _passwordResetExceptionServiceFactory.Create(viewModel.LoggingService);

        /// <summary>
        /// Because the activation handler installed by the base reads ExceptionService per
        /// exception, this replacement is the one that handles errors while the page is active.
        /// </summary>
        private static void InitExceptionHandler(IPageViewModel viewModel, Core.IExceptionService exceptionService)
        {
            viewModel.ExceptionService = exceptionService;
        }
    }
}
