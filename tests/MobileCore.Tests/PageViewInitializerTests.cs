using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using EvriNor.Mobile.Core.Platforms.Android.Services;
using EvriNor.Mobile.Core.Platforms.Android.Views.Initializers;
using EvriNor.Mobile.Core.Initializers;
using EvriNor.Mobile.Core.Services;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using EvriNor.Mobile.Core.ViewModels.Interfaces;
using EvriNor.Mobile.Core.Views.Interfaces;
using ReactiveUI;
using Xunit;

namespace MobileCore.Tests
{
    public class PageViewInitializerTests
    {
        [Fact]
        public void ActivePageGetsItsLoggerAndShowsTheFailuresItsViewModelHandles()
        {
            var alerts = new AlertRecorder();
            var view = new PageView { ViewModel = new PageViewModel() };
            var initializer = new PageViewInitializer(new LoggingService(false), alerts);

            initializer.InitAsync(view, ImmediateScheduler.Instance).Wait();
            view.ViewModel.ExceptionService.Handle(new InvalidOperationException("before activation"));
            view.Activate();
            view.ViewModel.ExceptionService.Handle(new InvalidOperationException("shown"));
            view.Deactivate();
            view.ViewModel.ExceptionService.Handle(new InvalidOperationException("after deactivation"));

            Assert.NotNull(view.LoggingService);
            Assert.Equal(new[] { "shown" }, alerts.Messages);
        }

        private class AlertRecorder : IAlertService
        {
            public List<string> Messages { get; } = new List<string>();

            public IObservable<Unit> ShowMessage(string message)
            {
                Messages.Add(message);
                return Observable.Return(Unit.Default);
            }
        }

        /// <summary>
        /// Publishes each handled failure's message, as the app's exception services do.
        /// </summary>
        private class MessageExceptionService : IExceptionService
        {
            private readonly Subject<string> _messages = new Subject<string>();

            public IObservable<string> ErrorMessages => _messages;

            public void Handle(Exception exception) => _messages.OnNext(exception.Message);
        }

        private class PageViewModel : ReactiveObject, IPageViewModel
        {
            public ViewModelActivator Activator { get; } = new ViewModelActivator();

            public ILoggingService LoggingService { get; set; }

            public IExceptionService ExceptionService { get; set; } = new MessageExceptionService();
        }

        private class PageView : ReactiveObject, IPageView<PageViewModel>, ICanActivate
        {
            private readonly Subject<Unit> _activated = new Subject<Unit>();
            private readonly Subject<Unit> _deactivated = new Subject<Unit>();

            public PageViewModel ViewModel { get; set; }

            object IViewFor.ViewModel
            {
                get => ViewModel;
                set => ViewModel = (PageViewModel)value;
            }

            public ILoggingService LoggingService { get; set; }

            public IObservable<Unit> Activated => _activated;

            public IObservable<Unit> Deactivated => _deactivated;

            public void Activate() => _activated.OnNext(Unit.Default);

            public void Deactivate() => _deactivated.OnNext(Unit.Default);
        }
    }
}
