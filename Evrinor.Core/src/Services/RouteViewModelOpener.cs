/*
 * Starts a route and shows its view model, optionally after a pre-claim survey. When the profile
 * has no PreClaimSurvey, Open starts the route directly. Otherwise it stores the route key,
 * request and shower under a lock, subscribes once to ReporterResultMessage, registers a fresh
 * reporter navigation service and shows the first question. A finished result makes the handler
 * copy and clear the stored values, drop the subscription and start the route, passing the survey
 * answers as query parameters. The view model is shown only when starting the route and the
 * caller's request both succeed; otherwise a toast appears.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Localization;
using MvvmCross.Plugin.Messenger;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Interfaces.EvrinorService;
using Evrinor.Core.Messages;
using Evrinor.Core.ViewModels;

namespace Evrinor.Core.Services
{
    /// <summary>
    /// Responsible for starting a route and showing the <see cref="RouteViewModel"/>.
    /// </summary>
    public class RouteViewModelOpener : IRouteViewModelOpener
    {
        private const string locRouteClaimFail = "RouteClaimFail";

        /// <summary>
        /// Guards the pending-route fields shared by Open and the message handler.
        /// </summary>
        private readonly object _mutex = new object();

        private MvxSubscriptionToken _reporterSubscriptionToken;

        private string _routeName;

        private string _routeCode;

        private ulong _routeDateCode;

        /// <summary>
        /// The caller's follow-up step, run only after StartRoute succeeds; a false result counts
        /// as failure.
        /// </summary>
        private Func<Task<bool>> _request;

        /// <summary>
        /// The Action&lt;object&gt; passed to Open fits here through delegate contravariance.
        /// </summary>
        private Action<RouteViewModel.RouteViewModelInitParams> _viewModelShower;

        private IEvrinorProfile _profileService;

        /// <summary>
        /// Service for providing profile info about the user.
        /// </summary>
        public IEvrinorProfile ProfileService
            => _profileService = _profileService ?? Mvx.Resolve<IEvrinorProfile>();

        private IMvxMessenger _messengerService;

        /// <summary>
        /// Service for sending messages across the application.
        /// </summary>
        public IMvxMessenger MessengerService
            => _messengerService = _messengerService ?? Mvx.Resolve<IMvxMessenger>();

        private IUserDialogs _dialogService;

        /// <summary>
        /// Service for showing user interaction dialogs.
        /// </summary>
        public IUserDialogs DialogService
            => _dialogService = _dialogService ?? Mvx.Resolve<IUserDialogs>();

        private MvxLanguageBinder _baseTextSource;

        /// <summary>
        /// Contains the base text for the application.
        /// </summary>
        public IMvxLanguageBinder BaseTextSource
            => _baseTextSource = _baseTextSource ?? new MvxLanguageBinder("Evrinor", nameof(BaseViewModel));

        private IRouteService _service;

        public IRouteService Service
            => _service = _service ?? Mvx.Resolve<IRouteService>();

        public async Task Open(
            string routeName,
            string routeCode,
            ulong routeDateCode,
            Func<Task<bool>> request,
            Action<object> viewModelShower)
        {
            // With no survey configured, the route starts at once with no extra payload.
            if (ProfileService.PreClaimSurvey == null)
            {
                await HandleRouteSelection(routeName, routeCode, routeDateCode, request, viewModelShower);
                return;
            }

            lock (_mutex)
            {
                // A second Open before the survey finishes overwrites these values, so only the
                // latest route is started.
                _routeName = routeName;
                _routeCode = routeCode;
                _routeDateCode = routeDateCode;
                _request = request;
                _viewModelShower = viewModelShower;

                // Subscribes only once; keeping the token keeps the subscription alive until a
                // finished result disposes it.
                if (_reporterSubscriptionToken == null)
                {
                    _reporterSubscriptionToken = MessengerService
                        .SubscribeOnMainThread<ReporterResultMessage>(HandleRouteSelection);
                }

                // Replaces any earlier singleton with a service for the current survey; the
                // handler resolves it later to read the answers.
                Mvx.RegisterSingleton<IReporterNavigationService>(new ReporterNavigationService(ProfileService.PreClaimSurvey));
                var reporterNavigationService = Mvx.Resolve<IReporterNavigationService>();

                reporterNavigationService.ShowFirstQuestion();
            }
        }

        /// <summary>
        /// async void so the method matches the messenger's Action callback signature.
        /// </summary>
        private async void HandleRouteSelection(ReporterResultMessage resultMessage)
        {
            // Unfinished results leave the subscription and the stored route in place for a later
            // finished message.
            if (!resultMessage.Finished)
            {
                return;
            }

            string routeName, routeCode;

            ulong routeDateCode;

            Func<Task<bool>> request;

            Action<RouteViewModel.RouteViewModelInitParams> viewModelShower;

            // Takes a copy under the lock, then clears the stored delegates and disposes the
            // subscription, so each Open is handled once.
            lock (_mutex)
            {
                routeName = _routeName;
                routeCode = _routeCode;
                routeDateCode = _routeDateCode;
                request = _request;
                viewModelShower = _viewModelShower;

                if (_reporterSubscriptionToken != null)
                {
                    _reporterSubscriptionToken.Dispose();
                    _reporterSubscriptionToken = null;
                }

                _request = null;
                _viewModelShower = null;
            }

            var reporterNavigationService = Mvx.Resolve<IReporterNavigationService>();
            var converter = Mvx.Resolve<IQuestionaryConverter>();

            // The answers on the shared reporter service become extra query parameters for
            // StartRoute.
            var extraPayload = converter.ToQueryParameters(reporterNavigationService.CurrentQuestionary);
            await HandleRouteSelection(routeName, routeCode, routeDateCode, request, viewModelShower, extraPayload);
        }

        private async Task HandleRouteSelection(
            string routeName,
            string routeCode,
            ulong routeDateCode,
            Func<Task<bool>> request,
            Action<RouteViewModel.RouteViewModelInitParams> viewModelShower,
            string extraPayload = null)
        {
            // The caller's request runs only if StartRoute succeeds.
            var startRouteResult = await Service.StartRoute(routeName, routeCode, routeDateCode, extraPayload);

            if (startRouteResult)
            {
                startRouteResult = await request();
            }

            if (startRouteResult)
            {
                var initParams = new RouteViewModel.RouteViewModelInitParams(
                    routeName,
                    routeCode,
                    routeDateCode,
                    ProfileService.AskChangeStartLocation);

                viewModelShower(initParams);
            }
            else
            {
                // The same message covers a failed start and a failed request.
                var errorConfig = new ToastConfig(BaseTextSource.GetText(locRouteClaimFail));

                DialogService.Toast(errorConfig);
            }
        }
    }
}
