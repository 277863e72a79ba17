/*
 * Handles password reset errors: invalid credentials are reported as an invalid username, and all
 * other exceptions go to the base mapping.
 */
using System;
using EvriNor.Mobile.Core.Exceptions;
using EvriNor.Mobile.Core.Services.Interfaces;
using Courier.Resources;
using Courier.Services.Exception.Interfaces;

namespace Courier.Services.Exception
{
    public class PasswordResetExceptionService : ExceptionService, IPasswordResetExceptionService
    {
        public PasswordResetExceptionService(ILoggingService loggingService = null) : base(loggingService)
        {
        }

        public override void Handle(System.Exception exception)
        {
            switch (exception)
            {
                // In this flow, bad credentials mean the entered username was not accepted.
                case InvalidCredentialsException _:
                    SendErrorMessage(AppResources.InvalidUsernameErrorMessage);
                    break;

                default:
                    base.Handle(exception);
                    break;
            }
        }
    }
}
