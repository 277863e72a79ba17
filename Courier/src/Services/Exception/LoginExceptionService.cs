/*
 * Handles login errors: it maps invalid credentials and Google sign-in failures to their own
 * messages, stays silent on a cancelled Google sign-in and passes everything else to the base
 * mapping.
 */
using System;
using EvriNor.Mobile.Core.Exceptions;
using EvriNor.Mobile.Core.Services.Interfaces;
using Courier.Exceptions;
using Courier.Resources;
using Courier.Services.Exception.Interfaces;

namespace Courier.Services.Exception
{
    public class LoginExceptionService : ExceptionService, ILoginExceptionService
    {
        public LoginExceptionService(ILoggingService loggingService = null) : base(loggingService)
        {
        }

        public override void Handle(System.Exception exception)
        {
            switch (exception)
            {
                case InvalidCredentialsException _:
                    SendErrorMessage(AppResources.InvalidCredentialsErrorMessage);
                    break;

                case GoogleAuthException _:
                    SendErrorMessage(AppResources.GoogleLoginFailedErrorMessage);
                    break;

                // A user cancellation is swallowed without any message.
                case GoogleAuthCancelledException _:
                    break;

                default:
                    base.Handle(exception);
                    break;
            }
        }
    }
}
