/*
 * Exposes the app's localised strings as static properties, each one a live lookup through one
 * shared ResourceManager in the culture held by Culture. Nothing is cached here: every read calls
 * GetString. A change to Culture therefore shows on the next read, while strings fetched earlier
 * keep their old language. Each property's resource key is its own name, taken with nameof.
 */
using System.Globalization;
using System.Resources;

namespace Courier.Resources
{
    /// <summary>
    /// The app's localised strings (AppResources.resx); Culture picks the language, and the
    /// current UI culture is used while it is null.
    /// </summary>
    public static class AppResources
    {
        /// <summary>
        /// Created once when the class is first used. The base name must match the embedded
        /// resource's namespace-qualified name, or lookups throw MissingManifestResourceException
        /// because no neutral resources are found.
        /// </summary>
        public static ResourceManager ResourceManager { get; } =
            new ResourceManager("Courier.Resources.AppResources", typeof(AppResources).Assembly);

        /// <summary>
        /// Read by every property on each access. Null makes ResourceManager use the current
        /// thread's CurrentUICulture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// When the chosen culture lacks a key, ResourceManager falls back through parent cultures
        /// to the neutral resources. A key found in none of them gives null rather than an
        /// exception.
        /// </summary>
        public static string ArrivalAgeCheckTitle => ResourceManager.GetString(nameof(ArrivalAgeCheckTitle), Culture);

        public static string ArrivalAssignmentTypeDelivery => ResourceManager.GetString(nameof(ArrivalAssignmentTypeDelivery), Culture);

        public static string ArrivalAssignmentTypePause => ResourceManager.GetString(nameof(ArrivalAssignmentTypePause), Culture);

        public static string ArrivalAssignmentTypePickup => ResourceManager.GetString(nameof(ArrivalAssignmentTypePickup), Culture);

        public static string ArrivalAssignmentTypeRecharge => ResourceManager.GetString(nameof(ArrivalAssignmentTypeRecharge), Culture);

        public static string ArrivalConfirmationCancel => ResourceManager.GetString(nameof(ArrivalConfirmationCancel), Culture);

        public static string ArrivalConfirmationComplete => ResourceManager.GetString(nameof(ArrivalConfirmationComplete), Culture);

        public static string ArrivalTitle => ResourceManager.GetString(nameof(ArrivalTitle), Culture);

        public static string ArrivalUnitsCountFormat => ResourceManager.GetString(nameof(ArrivalUnitsCountFormat), Culture);

        public static string AssignmentTypeDelivery => ResourceManager.GetString(nameof(AssignmentTypeDelivery), Culture);

        public static string AssignmentTypePause => ResourceManager.GetString(nameof(AssignmentTypePause), Culture);

        public static string AssignmentTypePickup => ResourceManager.GetString(nameof(AssignmentTypePickup), Culture);

        public static string AssignmentTypeRecharge => ResourceManager.GetString(nameof(AssignmentTypeRecharge), Culture);

        public static string AssignmentTypeScan => ResourceManager.GetString(nameof(AssignmentTypeScan), Culture);

        public static string AvailableRouteStatusAssigned => ResourceManager.GetString(nameof(AvailableRouteStatusAssigned), Culture);

        public static string AvailableRouteStatusAvailable => ResourceManager.GetString(nameof(AvailableRouteStatusAvailable), Culture);

        public static string AvailableRouteStatusCompleted => ResourceManager.GetString(nameof(AvailableRouteStatusCompleted), Culture);

        public static string AvailableRouteStatusDriving => ResourceManager.GetString(nameof(AvailableRouteStatusDriving), Culture);

        public static string AvailableRoutesCloseButtonText => ResourceManager.GetString(nameof(AvailableRoutesCloseButtonText), Culture);

        public static string AvailableRoutesContinueButtonText => ResourceManager.GetString(nameof(AvailableRoutesContinueButtonText), Culture);

        public static string AvailableRoutesHeaderText => ResourceManager.GetString(nameof(AvailableRoutesHeaderText), Culture);

        public static string AvailableRoutesNoPermissionsMessage => ResourceManager.GetString(nameof(AvailableRoutesNoPermissionsMessage), Culture);

        public static string AvailableRoutesNoPermissionsTitle => ResourceManager.GetString(nameof(AvailableRoutesNoPermissionsTitle), Culture);

        public static string AvailableRoutesNoRoutesMessage => ResourceManager.GetString(nameof(AvailableRoutesNoRoutesMessage), Culture);

        public static string AvailableRoutesNoRoutesTitle => ResourceManager.GetString(nameof(AvailableRoutesNoRoutesTitle), Culture);

        public static string AvailableRoutesRefreshButtonText => ResourceManager.GetString(nameof(AvailableRoutesRefreshButtonText), Culture);

        public static string AvailableRoutesUnknownErrorMessage => ResourceManager.GetString(nameof(AvailableRoutesUnknownErrorMessage), Culture);

        public static string AvailableRoutesUnknownErrorTitle => ResourceManager.GetString(nameof(AvailableRoutesUnknownErrorTitle), Culture);

        public static string DrivingArrivalButtonText => ResourceManager.GetString(nameof(DrivingArrivalButtonText), Culture);

        public static string ForbiddenErrorMessage => ResourceManager.GetString(nameof(ForbiddenErrorMessage), Culture);

        public static string ForceLogoutAlertMessage => ResourceManager.GetString(nameof(ForceLogoutAlertMessage), Culture);

        public static string ForceLogoutAlertPositiveResponse => ResourceManager.GetString(nameof(ForceLogoutAlertPositiveResponse), Culture);

        public static string ForceLogoutAlertTitle => ResourceManager.GetString(nameof(ForceLogoutAlertTitle), Culture);

        public static string ForgotPasswordText => ResourceManager.GetString(nameof(ForgotPasswordText), Culture);

        public static string GoogleLoginFailedErrorMessage => ResourceManager.GetString(nameof(GoogleLoginFailedErrorMessage), Culture);

        public static string GroupArrivalButtonTitle => ResourceManager.GetString(nameof(GroupArrivalButtonTitle), Culture);

        public static string GroupArrivalCounterTitle => ResourceManager.GetString(nameof(GroupArrivalCounterTitle), Culture);

        public static string InternalServerErrorMessage => ResourceManager.GetString(nameof(InternalServerErrorMessage), Culture);

        public static string InvalidCredentialsErrorMessage => ResourceManager.GetString(nameof(InvalidCredentialsErrorMessage), Culture);

        public static string InvalidUsernameErrorMessage => ResourceManager.GetString(nameof(InvalidUsernameErrorMessage), Culture);

        public static string LocationUpdateNotificationChannelDescription => ResourceManager.GetString(nameof(LocationUpdateNotificationChannelDescription), Culture);

        public static string LocationUpdateNotificationChannelName => ResourceManager.GetString(nameof(LocationUpdateNotificationChannelName), Culture);

        public static string LocationUpdateNotificationMessage => ResourceManager.GetString(nameof(LocationUpdateNotificationMessage), Culture);

        public static string LocationUpdateNotificationTitle => ResourceManager.GetString(nameof(LocationUpdateNotificationTitle), Culture);

        public static string LoginButtonText => ResourceManager.GetString(nameof(LoginButtonText), Culture);

        public static string LoginSubtitle => ResourceManager.GetString(nameof(LoginSubtitle), Culture);

        public static string LoginTitle => ResourceManager.GetString(nameof(LoginTitle), Culture);

        public static string LogoutAlertMessage => ResourceManager.GetString(nameof(LogoutAlertMessage), Culture);

        public static string LogoutAlertTitle => ResourceManager.GetString(nameof(LogoutAlertTitle), Culture);

        public static string MenuAvailableRoutesButtonText => ResourceManager.GetString(nameof(MenuAvailableRoutesButtonText), Culture);

        public static string MenuBackToRouteButtonText => ResourceManager.GetString(nameof(MenuBackToRouteButtonText), Culture);

        public static string MenuLogoutButtonText => ResourceManager.GetString(nameof(MenuLogoutButtonText), Culture);

        public static string MenuStopRouteButtonText => ResourceManager.GetString(nameof(MenuStopRouteButtonText), Culture);

        public static string MenuStopsListButtonText => ResourceManager.GetString(nameof(MenuStopsListButtonText), Culture);

        public static string NavigationButtonTitle => ResourceManager.GetString(nameof(NavigationButtonTitle), Culture);

        public static string NetworkConnectionErrorMessage => ResourceManager.GetString(nameof(NetworkConnectionErrorMessage), Culture);

        public static string No => ResourceManager.GetString(nameof(No), Culture);

        public static string NotDrivingPopupButton => ResourceManager.GetString(nameof(NotDrivingPopupButton), Culture);

        public static string NotDrivingPopupText => ResourceManager.GetString(nameof(NotDrivingPopupText), Culture);

        public static string PasswordPlaceholder => ResourceManager.GetString(nameof(PasswordPlaceholder), Culture);

        public static string PauseDetailsDurationTitle => ResourceManager.GetString(nameof(PauseDetailsDurationTitle), Culture);

        public static string PauseDetailsNextStopTitle => ResourceManager.GetString(nameof(PauseDetailsNextStopTitle), Culture);

        public static string PauseDetailsStopsTitle => ResourceManager.GetString(nameof(PauseDetailsStopsTitle), Culture);

        public static string PauseDetailsTimeTitle => ResourceManager.GetString(nameof(PauseDetailsTimeTitle), Culture);

        public static string PauseTitle => ResourceManager.GetString(nameof(PauseTitle), Culture);

        public static string RoutePreparationContinueDrivingButtonTitle => ResourceManager.GetString(nameof(RoutePreparationContinueDrivingButtonTitle), Culture);

        public static string RoutePreparationFinishedDrivingButtonTitle => ResourceManager.GetString(nameof(RoutePreparationFinishedDrivingButtonTitle), Culture);

        public static string RoutePreparationManageRouteTitle => ResourceManager.GetString(nameof(RoutePreparationManageRouteTitle), Culture);

        public static string RoutePreparationRouteInProgressCancel => ResourceManager.GetString(nameof(RoutePreparationRouteInProgressCancel), Culture);

        public static string RoutePreparationRouteInProgressMessage => ResourceManager.GetString(nameof(RoutePreparationRouteInProgressMessage), Culture);

        public static string RoutePreparationRouteInProgressNavigate => ResourceManager.GetString(nameof(RoutePreparationRouteInProgressNavigate), Culture);

        public static string RoutePreparationRouteInProgressTitle => ResourceManager.GetString(nameof(RoutePreparationRouteInProgressTitle), Culture);

        public static string RoutePreparationStartDrivingButtonTitle => ResourceManager.GetString(nameof(RoutePreparationStartDrivingButtonTitle), Culture);

        public static string RoutePreparationStopDrivingConfirmationMessage => ResourceManager.GetString(nameof(RoutePreparationStopDrivingConfirmationMessage), Culture);

        public static string RoutePreparationStopDrivingConfirmationTitle => ResourceManager.GetString(nameof(RoutePreparationStopDrivingConfirmationTitle), Culture);

        public static string ScanManualButtonMessage => ResourceManager.GetString(nameof(ScanManualButtonMessage), Culture);

        public static string ScanManualPopupButton => ResourceManager.GetString(nameof(ScanManualPopupButton), Culture);

        public static string ScanManualPopupHeader => ResourceManager.GetString(nameof(ScanManualPopupHeader), Culture);

        public static string ScanManualPopupPlaceholder => ResourceManager.GetString(nameof(ScanManualPopupPlaceholder), Culture);

        public static string ScanManualPopupTitle => ResourceManager.GetString(nameof(ScanManualPopupTitle), Culture);

        public static string ScanProgressFormat => ResourceManager.GetString(nameof(ScanProgressFormat), Culture);

        public static string ScanSuccessMessage => ResourceManager.GetString(nameof(ScanSuccessMessage), Culture);

        public static string ScanWarningMessage => ResourceManager.GetString(nameof(ScanWarningMessage), Culture);

        public static string ScanningInstructions => ResourceManager.GetString(nameof(ScanningInstructions), Culture);

        public static string SkipSyncButtonText => ResourceManager.GetString(nameof(SkipSyncButtonText), Culture);

        public static string StopDetailsButtonTextChangeSurvey => ResourceManager.GetString(nameof(StopDetailsButtonTextChangeSurvey), Culture);

        public static string StopDetailsButtonTextNoSurvey => ResourceManager.GetString(nameof(StopDetailsButtonTextNoSurvey), Culture);

        public static string StopDetailsCompleteStopButtonText => ResourceManager.GetString(nameof(StopDetailsCompleteStopButtonText), Culture);

        public static string StopDetailsCompleteStopButtonTextLast => ResourceManager.GetString(nameof(StopDetailsCompleteStopButtonTextLast), Culture);

        public static string StopDetailsCompleteStopButtonTextNotForDriving => ResourceManager.GetString(nameof(StopDetailsCompleteStopButtonTextNotForDriving), Culture);

        public static string StopDetailsCompleteStopButtonTextSecondToLast => ResourceManager.GetString(nameof(StopDetailsCompleteStopButtonTextSecondToLast), Culture);

        public static string StopDetailsCompleteStopButtonTextSurvey => ResourceManager.GetString(nameof(StopDetailsCompleteStopButtonTextSurvey), Culture);

        public static string StopDetailsCompletionConfirmationMessageEarly => ResourceManager.GetString(nameof(StopDetailsCompletionConfirmationMessageEarly), Culture);

        public static string StopDetailsCompletionConfirmationMessageFarAway => ResourceManager.GetString(nameof(StopDetailsCompletionConfirmationMessageFarAway), Culture);

        public static string StopDetailsCompletionConfirmationTitleEarly => ResourceManager.GetString(nameof(StopDetailsCompletionConfirmationTitleEarly), Culture);

        public static string StopDetailsCompletionConfirmationTitleFarAway => ResourceManager.GetString(nameof(StopDetailsCompletionConfirmationTitleFarAway), Culture);

        public static string StopDetailsEndLocationTitle => ResourceManager.GetString(nameof(StopDetailsEndLocationTitle), Culture);

        public static string StopDetailsErrorButtonText => ResourceManager.GetString(nameof(StopDetailsErrorButtonText), Culture);

        public static string StopDetailsErrorPopupTitle => ResourceManager.GetString(nameof(StopDetailsErrorPopupTitle), Culture);

        public static string StopDetailsInitializationErrorPopupMessage => ResourceManager.GetString(nameof(StopDetailsInitializationErrorPopupMessage), Culture);

        public static string StopDetailsOutOfOrderConfirmationMessage => ResourceManager.GetString(nameof(StopDetailsOutOfOrderConfirmationMessage), Culture);

        public static string StopDetailsOutOfOrderConfirmationTitle => ResourceManager.GetString(nameof(StopDetailsOutOfOrderConfirmationTitle), Culture);

        public static string StopNotFoundErrorMessage => ResourceManager.GetString(nameof(StopNotFoundErrorMessage), Culture);

        public static string StopsTitle => ResourceManager.GetString(nameof(StopsTitle), Culture);

        public static string SurveyBarcodeMessage => ResourceManager.GetString(nameof(SurveyBarcodeMessage), Culture);

        public static string SurveyBarcodeTitle => ResourceManager.GetString(nameof(SurveyBarcodeTitle), Culture);

        public static string SurveyDateTimeCellSeparatorKindDate => ResourceManager.GetString(nameof(SurveyDateTimeCellSeparatorKindDate), Culture);

        public static string SurveyDateTimeCellSeparatorKindTime => ResourceManager.GetString(nameof(SurveyDateTimeCellSeparatorKindTime), Culture);

        public static string SurveyDrawingCellButtonAgainTitle => ResourceManager.GetString(nameof(SurveyDrawingCellButtonAgainTitle), Culture);

        public static string SurveyDrawingCellInstructions => ResourceManager.GetString(nameof(SurveyDrawingCellInstructions), Culture);

        public static string SurveyDrawingCellSvgError => ResourceManager.GetString(nameof(SurveyDrawingCellSvgError), Culture);

        public static string SurveyErrorButtonText => ResourceManager.GetString(nameof(SurveyErrorButtonText), Culture);

        public static string SurveyErrorPopupTitle => ResourceManager.GetString(nameof(SurveyErrorPopupTitle), Culture);

        public static string SurveyFileCellAddButtonTitle => ResourceManager.GetString(nameof(SurveyFileCellAddButtonTitle), Culture);

        public static string SurveyInitializationErrorPopupMessage => ResourceManager.GetString(nameof(SurveyInitializationErrorPopupMessage), Culture);

        public static string SurveyMultipleBarcodeOptionLayoutTitle => ResourceManager.GetString(nameof(SurveyMultipleBarcodeOptionLayoutTitle), Culture);

        public static string SurveyMultipleBarcodeScanButton => ResourceManager.GetString(nameof(SurveyMultipleBarcodeScanButton), Culture);

        public static string SurveyMultipleBarcodeStatusDamaged => ResourceManager.GetString(nameof(SurveyMultipleBarcodeStatusDamaged), Culture);

        public static string SurveyMultipleBarcodeStatusManco => ResourceManager.GetString(nameof(SurveyMultipleBarcodeStatusManco), Culture);

        public static string SurveyMultipleBarcodeStatusUnscannable => ResourceManager.GetString(nameof(SurveyMultipleBarcodeStatusUnscannable), Culture);

        public static string SurveyPageConfirmationButtonTitle => ResourceManager.GetString(nameof(SurveyPageConfirmationButtonTitle), Culture);

        public static string SurveyPageValidationBarcodeException => ResourceManager.GetString(nameof(SurveyPageValidationBarcodeException), Culture);

        public static string SurveyPageValidationDateTimeExceptionTooBigFormat => ResourceManager.GetString(nameof(SurveyPageValidationDateTimeExceptionTooBigFormat), Culture);

        public static string SurveyPageValidationDateTimeExceptionTooSmallFormat => ResourceManager.GetString(nameof(SurveyPageValidationDateTimeExceptionTooSmallFormat), Culture);

        public static string SurveyPageValidationFileExceptionFormat => ResourceManager.GetString(nameof(SurveyPageValidationFileExceptionFormat), Culture);

        public static string SurveyPageValidationInputRangeNotEnoughFormat => ResourceManager.GetString(nameof(SurveyPageValidationInputRangeNotEnoughFormat), Culture);

        public static string SurveyPageValidationInputRangeTooManyFormat => ResourceManager.GetString(nameof(SurveyPageValidationInputRangeTooManyFormat), Culture);

        public static string SurveyPageValidationMandatoryNotSet => ResourceManager.GetString(nameof(SurveyPageValidationMandatoryNotSet), Culture);

        public static string SurveyPageValidationNumberExceptionTooBigFormat => ResourceManager.GetString(nameof(SurveyPageValidationNumberExceptionTooBigFormat), Culture);

        public static string SurveyPageValidationNumberExceptionTooSmallFormat => ResourceManager.GetString(nameof(SurveyPageValidationNumberExceptionTooSmallFormat), Culture);

        public static string SurveyPageValidationTextExceptionNotEnoughFormat => ResourceManager.GetString(nameof(SurveyPageValidationTextExceptionNotEnoughFormat), Culture);

        public static string SurveyPhotoConfirmationText => ResourceManager.GetString(nameof(SurveyPhotoConfirmationText), Culture);

        public static string SurveyPhotoMessage => ResourceManager.GetString(nameof(SurveyPhotoMessage), Culture);

        public static string SurveyPhotoMessageCompleted => ResourceManager.GetString(nameof(SurveyPhotoMessageCompleted), Culture);

        public static string SurveyPhotoTitle => ResourceManager.GetString(nameof(SurveyPhotoTitle), Culture);

        public static string SurveyRestoreErrorPopupMessage => ResourceManager.GetString(nameof(SurveyRestoreErrorPopupMessage), Culture);

        public static string SyncButtonText => ResourceManager.GetString(nameof(SyncButtonText), Culture);

        public static string SyncMessageText => ResourceManager.GetString(nameof(SyncMessageText), Culture);

        public static string SyncWarningMessageText => ResourceManager.GetString(nameof(SyncWarningMessageText), Culture);

        public static string SyncWarningTitle => ResourceManager.GetString(nameof(SyncWarningTitle), Culture);

        public static string UnauthorizedAccessErrorMessage => ResourceManager.GetString(nameof(UnauthorizedAccessErrorMessage), Culture);

        public static string UnknownErrorMessage => ResourceManager.GetString(nameof(UnknownErrorMessage), Culture);

        public static string UsernamePlaceholder => ResourceManager.GetString(nameof(UsernamePlaceholder), Culture);

        /// <summary>
        /// Because each key is the property name, adding a string needs both a resx entry and a
        /// property here spelled identically. Renaming a property without renaming its entry makes
        /// it return null.
        /// </summary>
        public static string Yes => ResourceManager.GetString(nameof(Yes), Culture);
    }
}
