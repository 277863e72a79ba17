/*
 * Adds session-aware handling on top of the base exception mapping. An unauthorized response,
 * whether a Refit ApiException with status 401 or an HttpRequestException carrying the exact 401
 * message text, forces a logout once Init has supplied a logout service. Before that, it only
 * emits an error message. A 403 emits a forbidden message, and every other case falls through to
 * the base handler.
 */
using System;
using System.Net;
using System.Net.Http;
using Refit;
using Courier.Resources;
using Courier.Services.Auth.Interfaces;
using Courier.Services.Exception.Interfaces;
using ReactiveUI;
using EvriNor.Mobile.Core.Services.Interfaces;

namespace Courier.Services.Exception
{
    public class AuthorizedExceptionService : ExceptionService, IAuthorizedExceptionService
    {
        /// <summary>
        /// This is compared for exact equality with the exception message, so any change in that
        /// text makes the case fall through to the base handler.
        /// </summary>
        private const string ExceptionMessageUnauthorized =
            "Response status code does not indicate success: 401 (Unauthorized).";

        private ILogoutService _logoutService;

        public AuthorizedExceptionService(ILoggingService loggingService = null) : base(loggingService)
        {
        }

        /// <summary>
        /// Until this is called, unauthorized errors only produce a message instead of logging the
        /// user out.
        /// </summary>
        public void Init(ILogoutService logoutService)
        {
            _logoutService = logoutService;
        }

        public override void Handle(System.Exception exception)
        {
            switch (exception)
            {
                case ApiException apiException:
                    switch (apiException.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            HandleUnauthorized();
                            return;

                        case HttpStatusCode.Forbidden:
                            SendErrorMessage(AppResources.ForbiddenErrorMessage);
                            return;
                    }

                    // Other API status codes fall through to the base handling.
                    break;
                // Any other HttpRequestException falls through to the base handler, which reports
                // a network error.
                case HttpRequestException _:
                    if (exception.Message == ExceptionMessageUnauthorized)
                    {
                        HandleUnauthorized();
                        return;
                    }

                    break;
            }

            base.Handle(exception);
        }

        private void HandleUnauthorized()
        {
            if (_logoutService != null)
            {
                // ReactiveUI command execution is cold, so the Subscribe call is what actually
                // runs the logout.
                _logoutService.ForceLogoutCommand
                    .Execute()
                    .Subscribe();

                return;
            }

            SendErrorMessage(AppResources.UnauthorizedAccessErrorMessage);
        }
    }
}
