/*
 * Holds a username and a reset-password command that is replaced once asynchronous page
 * initialization emits. Until then a placeholder command returns false without calling any
 * service. The replacement command asks the reset service to reset the current username and yields
 * true when the service emits. On an error it yields false after handing the error to
 * ExceptionService. The reset and navigation services are resolved only after initialization
 * emits, not in the constructor body.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Courier.Services.Auth.Interfaces;
using Courier.Services.Interfaces;
using Courier.ViewModels.Initializers.Interfaces;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using EvriNor.Mobile.Core.ViewModels;
using EvriNor.Mobile.Core.ViewModels.Interfaces;
using Splat;

namespace Courier.ViewModels
{
    public class PasswordResetViewModel : BaseViewModel, IPageViewModel, ILoggingViewModel, IExceptionHandlingViewModel, IActivatableViewModel
    {
        public PasswordResetViewModel(string username,
                                      IPasswordResetPageViewModelInitializer pageViewModelInitializer = null,
                                      IPasswordResetService passwordResetService = null,
                                      INavigationService navigationService = null)
        {
            // The placeholder gives bindings a non-null command before initialization finishes.
            ResetPasswordCommand = ReactiveCommand.Create(() => false);

            Username = username;

            (pageViewModelInitializer ?? Locator.Current.GetService<IPasswordResetPageViewModelInitializer>())
                .InitAsync(this, RxApp.TaskpoolScheduler)
                .Select(_ =>
                {
                    passwordResetService = passwordResetService ?? Locator.Current.GetService<IPasswordResetService>();
                    navigationService = navigationService ?? Locator.Current.GetService<INavigationService>();
                    
                    // Select maps every value the service emits to true, and Catch turns a service
                    // error into a single false, so reset failures reach ExceptionService rather
                    // than the command's ThrownExceptions.
                    return ReactiveCommand.CreateFromObservable(() => passwordResetService
                            .ResetPassword(Username)
                            .Select(_ => true)
                            .ObserveOn(RxApp.MainThreadScheduler)
                            .Catch<bool, Exception>(e =>
                            {
                                // ExceptionService is read when the error occurs, not when the
                                // command is built.
                                ExceptionService.Handle(e);

                                return Observable.Return(false);
                            }),
                        this.WhenAnyValue(x => x.Username)
                            .Select(u => !string.IsNullOrWhiteSpace(u))
                            .ObserveOn(RxApp.MainThreadScheduler));
                })
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(command => ResetPasswordCommand = command)
                .Subscribe();
        }
        
        [Reactive]
        public string Username { get; set; }

        [Reactive]
        public ReactiveCommand<Unit, bool> ResetPasswordCommand { get; private set; }

        [Reactive]
        public EvriNor.Mobile.Core.Services.Interfaces.ILoggingService LoggingService { get; set; }

        [Reactive]
        public EvriNor.Mobile.Core.Services.Exception.Interfaces.IExceptionService ExceptionService { get; set; }
    }
}
