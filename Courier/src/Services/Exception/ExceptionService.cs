/*
 * Turns exceptions into localized user-facing messages and publishes them on the ErrorMessages
 * stream. Subclasses override Handle for their own exception types and fall back to this method
 * for the rest.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Refit;
using Courier.Exceptions;
using Courier.Resources;
using EvriNor.Mobile.Core.Exceptions;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using Splat;

namespace Courier.Services.Exception
{
    public class ExceptionService : IExceptionService
    {
        /// <summary>
        /// Messages are not replayed, so only observers subscribed at the moment of OnNext receive
        /// them.
        /// </summary>
        private readonly Subject<string> _errorMessages = new Subject<string>();

        public ExceptionService(ILoggingService loggingService = null)
        {
            LoggingService = loggingService ?? Locator.Current.GetService<ILoggingService>();
        }

        private ILoggingService LoggingService { get; }

        /// <summary>
        /// AsObservable hides the subject, so consumers can read messages but cannot push them.
        /// </summary>
        public IObservable<string> ErrorMessages => _errorMessages.AsObservable();

        public virtual void Handle(System.Exception exception)
        {
            switch (exception)
            {
                // Both transport failures map to the same network connection message.
                case HttpRequestException _:
                case NetworkException _:
                    SendErrorMessage(AppResources.NetworkConnectionErrorMessage);
                    break;

                // Only status 500 is matched here; other API errors reach the default branch.
                case ApiException apiException when apiException.StatusCode == HttpStatusCode.InternalServerError:
                    SendErrorMessage(AppResources.InternalServerErrorMessage);
                    break;

                case RouteConversionException _:
                    SendErrorMessage(AppResources.StopNotFoundErrorMessage);
                    break;

                // Only unrecognized exceptions are logged; the branches above only emit a message.
                default:
                    LoggingService.Error(exception, "Exception occured");
                    SendErrorMessage(AppResources.UnknownErrorMessage);
                    break;
            }
        }

        protected void SendErrorMessage(string message)
            => _errorMessages.OnNext(message);
    }
}
