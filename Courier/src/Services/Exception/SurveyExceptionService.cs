/*
 * Maps survey validation exceptions to localized messages. It fills boundary values or file
 * extensions into format strings and passes anything unrecognized to the base mapping. One level
 * of TargetInvocationException is unwrapped first, so validation errors raised through reflection
 * still match their own cases.
 */
using System;
using System.Reflection;
using Courier.Resources;
using Survey.Exception;
using Survey.Exception.Advanced;
using EvriNor.Mobile.Core.Services.Interfaces;
using Courier.Services.Exception.Interfaces;

namespace Courier.Services.Exception
{
    public class SurveyExceptionService : ExceptionService, ISurveyExceptionService
    {
        /// <summary>
        /// The logging service is passed straight to the base class, which resolves one from the
        /// locator when it is null.
        /// </summary>
        public SurveyExceptionService(ILoggingService logService) : base(logService)
        {
        }

        public override void Handle(System.Exception exception)
        {
            // Only a single wrapping level is removed; a nested TargetInvocationException goes to
            // the base handler.
            if (exception is TargetInvocationException)
            {
                exception = exception.InnerException;
            }

            switch (exception)
            {
                case TextException textException:
                    // The text rule's boundary fills the format placeholder.
                    SendErrorMessage(
                        string.Format(AppResources.SurveyPageValidationTextExceptionNotEnoughFormat,
                            textException.Boundary));
                    break;

                case BarcodeException _:
                    SendErrorMessage(AppResources.SurveyPageValidationBarcodeException);
                    break;

                // The type name is fully qualified to pick the exception from the Survey.Exception
                // namespace.
                case Survey.Exception.InputRangeException rangeException:
                    // Any Reason other than LowerBoundaryViolation picks the too-many message.
                    SendErrorMessage(string.Format(
                        rangeException.Reason == RangeViolationType.LowerBoundaryViolation
                            ? AppResources.SurveyPageValidationInputRangeNotEnoughFormat
                            : AppResources.SurveyPageValidationInputRangeTooManyFormat,
                        rangeException.Boundary));
                    break;

                case FileException fileException:
                    SendErrorMessage(
                        string.Format(AppResources.SurveyPageValidationFileExceptionFormat,
                            fileException.Extension));
                    break;

                case NumberException numberException:
                    // Number and date-time errors choose their message the same way:
                    // lower-boundary violations use the too-small text and everything else uses
                    // the too-big text.
                    SendErrorMessage(string.Format(
                        numberException.RangeViolationType == RangeViolationType.LowerBoundaryViolation
                            ? AppResources.SurveyPageValidationNumberExceptionTooSmallFormat
                            : AppResources.SurveyPageValidationNumberExceptionTooBigFormat,
                        numberException.Boundary));
                    break;

                case InputNotSetException _:
                    SendErrorMessage(AppResources.SurveyPageValidationMandatoryNotSet);
                    break;

                case DateTimeException dateTimeException:
                    SendErrorMessage(string.Format(
                        dateTimeException.RangeViolationType == RangeViolationType.LowerBoundaryViolation
                            ? AppResources.SurveyPageValidationDateTimeExceptionTooSmallFormat
                            : AppResources.SurveyPageValidationDateTimeExceptionTooBigFormat,
                        dateTimeException.Boundary));
                    break;

                // Other exception types get the network, server or unknown-error mapping.
                default:
                    base.Handle(exception);
                    break;
            }
        }
    }
}
