/*
 * Finishes a route once its stops are done. Each time the view becomes visible, FinishRoute sends
 * the route's remaining queued tasks, and hiding the view cancels that sending. If the profile has
 * no pre-release survey, the route is unclaimed directly. If it has one, stored answers are
 * converted to query parameters and sent with the unclaim; with no stored answers, the survey's
 * first question is opened instead. A successful unclaim deletes the stored answers and opens
 * FinishViewModel, while every failure sets SyncFailedOnce. Navigation to the end location is
 * delegated to a helper initialised in Prepare.
 */
namespace Evrinor.Core.ViewModels
{
    using InitParams;
    using Helpers;
    using Interfaces;
    using MvvmCross;
    using MvvmCross.Commands;
    using MvvmCross.IoC;
    using MvvmCross.ViewModels;
    using Services;
    using System;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Models;

    public class SynchronizationViewModel : BaseMapsViewModel<IDeliveryService>, IMvxViewModel<SynchronizationViewModelInitParams>
    {
        /// <summary>
        /// Text keys for the busy message shown during unclaiming and for the error shown when it
        /// fails.
        /// </summary>
        private const string locCompleteReleaseRouteBusy = "CompleteReleaseRouteBusy";

        private const string locCompleteReleaseRouteFailed = "CompleteReleaseRouteFailed";

        private string _routeName;

        private string _routeCode;

        private string _routeDescription;

        private ulong _routeDateCode;

        private string _readableAddress;

        private double _latitude;

        private double _longitude;

        private VehicleType _vehicleType;

        /// <summary>
        /// Set when sending, unclaiming or an unclaim exception fails; nothing here resets it.
        /// </summary>
        private bool _syncFailedOnce;

        private bool _showedSurveyOnce;

        private IQueueHelper _queueHelper;

        private IEndLocationNavigationHelper _navigationHelper;

        private ICommand _finishRouteCommand;

        public bool SyncFailedOnce
        {
            get => _syncFailedOnce;

            set => this.RaiseAndSetIfChanged(ref _syncFailedOnce, value);
        }

        /// <summary>
        /// Both helpers are resolved from the container on first read and cached.
        /// </summary>
        public IQueueHelper QueueHelper => _queueHelper ?? (_queueHelper = Mvx.Resolve<IQueueHelper>());

        public IEndLocationNavigationHelper NavigationHelper =>
            _navigationHelper ?? (_navigationHelper = Mvx.Resolve<IEndLocationNavigationHelper>());

        /// <summary>
        /// Built once and cached, so every visit runs the same command instance.
        /// </summary>
        public ICommand FinishRouteCommand =>
            _finishRouteCommand ?? (_finishRouteCommand = new MvxAsyncCommand(this.FinishRoute));

        public override ICommand NavigateToAddress => NavigationHelper.NavigateToEndAddress;

        /// <summary>
        /// The route description also becomes the title. The helper receives the end location,
        /// which NavigateToAddress uses.
        /// </summary>
        public void Prepare(SynchronizationViewModelInitParams initParams)
        {
            _routeName = initParams.RouteName;
            _routeCode = initParams.RouteCode;
            Title = _routeDescription = initParams.RouteDescription;
            _routeDateCode = initParams.RouteDateCode;
            _readableAddress = initParams.ReadableAddress;
            _latitude = initParams.Latitude;
            _longitude = initParams.Longitude;
            _vehicleType = initParams.VehicleType;
            NavigationHelper.Init(initParams.ReadableAddress, initParams.Latitude, initParams.Longitude, initParams.VehicleType);
        }

        /// <summary>
        /// The finish flow restarts on every visit, for example after returning from the
        /// pre-release survey.
        /// </summary>
        public override void OnMadeVisible()
        {
            base.OnMadeVisible();

            if (FinishRouteCommand.CanExecute(null))
            {
                FinishRouteCommand.Execute(null);
            }
        }

        public override void OnMadeInvisible()
        {
            QueueHelper.CancelSending();
            base.OnMadeInvisible();
        }

        /// <summary>
        /// Stops when any queued task could not be sent. Otherwise it unclaims directly, or with
        /// stored survey answers, or opens the survey when answers are still missing.
        /// </summary>
        private async Task FinishRoute()
        {
            var tasksWhereSent = await QueueHelper.SendRemainingTasksForRoute(_routeName, _routeCode, _routeDateCode, DialogService);

            if (!tasksWhereSent)
            {
                SyncFailedOnce = true;
                return;
            }

            if (ProfileService.PreReleaseSurvey == null)
            {
                await this.TryFinishRoute();
                return;
            }

            var answers = await Service.GetRouteSurveyAnswers();

            if (answers != null)
            {
                await this.HandleRouteRelease(answers);
            }
            else
            {
                // ShowFirstQuestion is not awaited. The release is attempted on a later run of
                // FinishRoute, once GetRouteSurveyAnswers returns answers.
                Mvx.RegisterSingleton<IReporterNavigationService>(new ReporterNavigationService(_routeName, _routeCode, _routeDateCode, ProfileService.PreReleaseSurvey));

                Mvx.Resolve<IReporterNavigationService>().ShowFirstQuestion();
            }
        }

        private async Task HandleRouteRelease(SurveyAnswers surveyAnswers)
        {
            var questionaryAnswers = Mvx.Resolve<IQuestionaryConverter>().ToQueryParameters(surveyAnswers);

            await TryFinishRoute(questionaryAnswers);
        }

        /// <summary>
        /// Both unauthorized and invalid-operation errors log the user out. The unclaim runs under
        /// a busy indicator. A false result sets SyncFailedOnce and stays on this view, while a
        /// true result deletes the stored answers and opens FinishViewModel with the end location.
        /// Exceptions also set SyncFailedOnce and are rethrown to the generic error handler.
        /// </summary>
        private async Task TryFinishRoute(string questionaryAnswers = null)
        {
            var errorConfig = CreateErrorConfig("", "", BaseTextSource.GetText(locCompleteReleaseRouteFailed), () => LogOutUnauthorizedUserWithMessage());
            errorConfig.InvalidOperationErrorMethod = LogOutUnauthorizedUserWithMessage;

            await RunWithGenericErrorHandeling(
                async () =>
                {
                    try
                    {
                        var isCompleted = await RunWithBusyIndicator(
                                              () => RouteService.UnclaimRoute(
                                                  _routeName,
                                                  _routeCode,
                                                  _routeDateCode,
                                                  questionaryAnswers),
                                              BaseTextSource.GetText(locCompleteReleaseRouteBusy));

                        if (!isCompleted)
                        {
                            SyncFailedOnce = true;
                            return;
                        }

                        await Service.DeleteRouteSurveyAnswers();

                        ShowViewModel<FinishViewModel, FinishViewModelInitParams>(new FinishViewModelInitParams(_routeDescription, _readableAddress, _latitude, _longitude, _vehicleType));
                    }
                    catch (Exception)
                    {
                        SyncFailedOnce = true;
                        throw;
                    }
                },
                errorConfig);
        }
    }
}
