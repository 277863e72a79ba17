/*
 * Shows one delivery stop, identified by _stopId, and lets the driver navigate to it, resolve it,
 * or answer parcel surveys. Prepare, or ReloadFromBundle after a restore, fills the stop and route
 * fields, and Start caches marker images and localized texts. LoadData then fetches the stop into
 * CurrentNextStop, and the parcel and survey flags are all derived from that property. Resolving a
 * stop first reloads it, checks it is still the stop of _stopId, and marks it resolved. It then
 * moves on to the next stop, or opens SynchronizationViewModel when none remain. Survey results
 * come back as messenger messages through a subscription guarded by _mutex and released in
 * Dispose.
 */
namespace Evrinor.Core.ViewModels
{
    using InitParams;
    using Acr.UserDialogs;
    using MvvmCross;
    using MvvmCross.Commands;
    using MvvmCross.IoC;
    using MvvmCross.ViewModels;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Messages;
    using Interfaces;
    using Interfaces.EvrinorService;
    using Models;
    using Models.Mvx.Messages;
    using MvvmCross.Plugin.Messenger;
    using Services;
    using PresentableModels;

    public class StopViewModel : BaseMapsViewModel<IDeliveryService>, IMvxViewModel<StopViewModelInitParams>
    {
        private IDeliveryService _deliveryService;

        private IContractService _contractService;

        private string _nextStopText;

        private string _navigateText;

        private string _backText;

        private string _stopAlreadyHandled;

        private string _yesText;

        private string _noText;

        /// <summary>
        /// Group identifier of the stop being shown. Resolve paths compare it with
        /// CurrentNextStop.GroupIdentifier, and LoadNextAddress replaces it with the next stop's
        /// identifier.
        /// </summary>
        private string _stopId;

        private string _stopToNavigateIsNotCurrent;

        private string _stopToResolveIsNotCurrent;

        private string _recalculationNotTriggered;

        private string _recalculationError;

        private string _refreshFailed;

        private string _routeName;

        private string _routeCode;

        private string _routeDescription;

        private ulong _routeDateCode;

        private string _endReadableAddress;

        private double _endLatitude;

        private double _endLongitude;

        private bool _delivered;

        /// <summary>
        /// Subscription for ReporterResultMessage. It is created once by the first LoadData call
        /// and released in Dispose.
        /// </summary>
        private MvxSubscriptionToken _token;

        /// <summary>
        /// False when the opened stop is not the route's next stop. It triggers the deviation
        /// confirmations and makes resolving force a route recalculation instead of loading the
        /// next stop.
        /// </summary>
        private bool _isCurrentAddressReallyTheCurrent;

        private VehicleType _vehicleType;

        private PresentableDeliveryAddress _currentNextStop;

        /// <summary>
        /// Marker images are loaded in Start, and LoadData picks one of them per stop.
        /// </summary>
        private byte[] _markerIcon;

        private byte[] _markerIconContract;

        private byte[] _preMarkerIconContract;

        /// <summary>
        /// Busy flag exposed through CommandRun for binding; the commands set it while they work.
        /// </summary>
        private bool _commandRun;

        [MvxInject] public IRouteNavigationService NavigationService { get; set; }

        /// <summary>
        /// Resolved from the container on first read and cached for later reads.
        /// </summary>
        public IDeliveryService DeliveryService
        {
            get
            {
                if (_deliveryService == null)
                {
                    _deliveryService = Mvx.Resolve<IDeliveryService>();
                }

                return _deliveryService;
            }
        }

        /// <summary>
        /// Resolved from the container on first read and cached, like DeliveryService.
        /// </summary>
        public IContractService ContractService
        {
            get
            {
                _contractService = _contractService ?? Mvx.Resolve<IContractService>();
                return _contractService;
            }
        }

        /// <summary>
        /// Guards creation of _token in LoadData and its teardown in Dispose, so overlapping calls
        /// neither subscribe twice nor dispose a token while it is being set.
        /// </summary>
        public readonly object _mutex = new object();

        public StopViewModel()
        {
            LoadingMessage = TextSource.GetText("LoadingMessage");
            AllowLogoutDetection = true;
            AllowCacheCheck = true;
        }

        /// <summary>
        /// The route fields are not used by this view itself; they are carried along only to open
        /// SynchronizationViewModel once the route has no stops left.
        /// </summary>
        public void Prepare(StopViewModelInitParams initParams)
        {
            _stopId = initParams.StopId;
            _isCurrentAddressReallyTheCurrent = initParams.IsCurrentAddressReallyTheCurrent;
            _vehicleType = initParams.VehicleType;
            _routeName = initParams.RouteName;
            _routeCode = initParams.RouteCode;
            _routeDescription = initParams.RouteDescription;
            _routeDateCode = initParams.RouteDateCode;
            _endReadableAddress = initParams.EndLocationReadableAddress;
            _endLatitude = initParams.EndLocationLatitude;
            _endLongitude = initParams.EndLocationLongitude;
            _delivered = initParams.Delivered;

            SetVehicleType(_vehicleType);
        }

        /// <summary>
        /// Mirrors Prepare from the saved bundle, so SavedState must carry every field Prepare
        /// sets. CurrentNextStop is not saved; it is fetched again by LoadData.
        /// </summary>
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            var savedState = state.Read<SavedState>();
            _stopId = savedState.StopId;
            _isCurrentAddressReallyTheCurrent = savedState.IsCurrent;
            _vehicleType = savedState.VehicleType;
            _delivered = savedState.Delivered;
            _routeName = savedState.RouteName;
            _routeCode = savedState.RouteCode;
            _routeDescription = savedState.RouteDescription;
            _routeDateCode = savedState.RouteDateCode;
            _endReadableAddress = savedState.EndLocationReadableAddress;
            _endLatitude = savedState.EndLocationLatitude;
            _endLongitude = savedState.EndLocationLongitude;
            SetVehicleType(_vehicleType);
        }

        /// <summary>
        /// Writes the same field set that ReloadFromBundle reads back.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            bundle.Write(new SavedState
            {
                StopId = _stopId,
                IsCurrent = _isCurrentAddressReallyTheCurrent,
                VehicleType = _vehicleType,
                Delivered = _delivered,
                RouteName = _routeName,
                RouteCode = _routeCode,
                RouteDescription = _routeDescription,
                RouteDateCode = _routeDateCode,
                EndLocationReadableAddress = _endReadableAddress,
                EndLocationLatitude = _endLatitude,
                EndLocationLongitude = _endLongitude
            });
        }

        /// <summary>
        /// Asset bytes and texts are cached once here under the busy indicator, so later dialogs
        /// and toasts reuse the stored strings.
        /// </summary>
        public override void Start()
        {
            RunWithBusyIndicator(() =>
            {
                base.Start();

                _markerIcon = AssetService.GetImageBytes("marker.png");
                _markerIconContract = AssetService.GetImageBytes("ic_marker_contract.png");
                _preMarkerIconContract = AssetService.GetImageBytes("ic_marker_contract_pre.png");
                _nextStopText = TextSource.GetText("NavigateToNextStop");
                _navigateText = BaseTextSource.GetText("NavigateText");
                _backText = BaseTextSource.GetText("BackText");
                _yesText = BaseTextSource.GetText("YesText");
                _noText = BaseTextSource.GetText("NoText");
                _stopAlreadyHandled = TextSource.GetText("StopAlreadyMarkedAsHandled");
                _stopToNavigateIsNotCurrent = TextSource.GetText("StopToNavigateIsNotCurrent");
                _stopToResolveIsNotCurrent = TextSource.GetText("StopToResolveIsNotCurrent");
                _recalculationNotTriggered = TextSource.GetText("RecalculationNotTriggered");
                _recalculationError = TextSource.GetText("RecalculationError");
                _refreshFailed = TextSource.GetText("RefreshFailed");
            }, LoadingMessage);
        }

        /// <summary>
        /// Parcels and all survey flags are computed from this property, so each assignment raises
        /// their change notifications too.
        /// </summary>
        public PresentableDeliveryAddress CurrentNextStop
        {
            get => _currentNextStop;

            set
            {
                this.RaiseAndSetIfChanged(ref _currentNextStop, value, () => CurrentNextStop);
                RaisePropertyChanged(() => Parcels);
                RaisePropertyChanged(() => AllParcelsExcludeSurvey);
                RaisePropertyChanged(() => AllParcelsIncludeSurvey);
                RaisePropertyChanged(() => AllParcelsSurveyFinished);
                RaisePropertyChanged(() => FinishStopAllowed);
            }
        }

        /// <summary>
        /// Called by every resolve path as well as on load. The null check keeps repeated calls
        /// from adding more subscriptions.
        /// </summary>
        public override async Task LoadData()
        {
            lock (_mutex)
            {
                if (_token == null)
                {
                    _token = MessengerService.SubscribeOnMainThread<ReporterResultMessage>(HandleResolveAsHandled);
                }
            }

            // A failed detail fetch only logs and shows a toast, and CurrentNextStop keeps its
            // previous value, which may be no stop or the one before _stopId. Callers that resolve
            // the stop therefore check that it is the stop of _stopId.
            try
            {
                var deliveryDetails = await Service
                    .GetDeliveryDetails(_stopId, ViewModelLifeCycleCanellationTokenSource.Token);

                // A stop that has any parcel with a contract constraint gets a contract marker, and
                // the pre-contract variant is used when the contract service reports a pre-nine or
                // pre-twelve contract. Stops without contract parcels always get the plain marker.
                var markerIconToSet = deliveryDetails.Parcels.Any(parcel => parcel.Constraints.Any(constraint => constraint.ConstraintType == ConstraintType.CONTRACT)) ?
                     (ContractService.HasPreNineOrPreTwelveContract(SettingsService.Domain, deliveryDetails) ? _preMarkerIconContract : _markerIconContract) :
                     _markerIcon;

                CurrentNextStop = new PresentableDeliveryAddress(deliveryDetails, markerIconToSet);
            }
            catch (Exception e)
            {
                LogService.Error("Error during retrieving the delivery details", e);
                DialogService.Toast(new ToastConfig(_refreshFailed));
            }

            // Runs even when the detail fetch failed. A RecalculateMessage is published only when
            // a cached route exists, carrying its recalculation state and last calculation time.
            var simpleRoute = await Service.GetCachedSimpleRoute();

            if (simpleRoute != null)
            {
                var message = new RecalculateMessage(this, simpleRoute.RecalculationState, simpleRoute.LastCalculationTimeUtc);
                MessengerService.Publish(message);
            }
        }

        /// <summary>
        /// Refreshes the route from the service and then reloads the stop. An unauthorized response
        /// logs the user out with a message.
        /// </summary>
        public override async Task ReloadData()
        {
            await RunWithGenericErrorHandeling(async () => await DeliveryService.UpdateRoute(
                ViewModelLifeCycleCanellationTokenSource.Token,
                nameof(StopViewModel) + "." + nameof(ReloadData)),
                CreateErrorConfig(unauthorizedErrorMethod: () => LogOutUnauthorizedUserWithMessage()));

            await LoadData();
        }

        public bool CommandRun
        {
            get => _commandRun;

            set => this.RaiseAndSetIfChanged(ref _commandRun, value, () => CommandRun);
        }

        /// <summary>
        /// A new command is built on every read of this property.
        /// </summary>
        public override ICommand NavigateToAddress => new MvxAsyncCommand(NavigateToAddressAsync);

        /// <summary>
        /// When the stop is not the route's next one and the profile asks about deviations,
        /// navigation waits for confirmation. On OK the route is recalculated from this stop, the
        /// stop becomes current, and navigation starts. Confirm is not awaited, so CommandRun is
        /// cleared as soon as the dialog is shown.
        /// </summary>
        private async Task NavigateToAddressAsync()
        {
            CommandRun = true;

            if (!_isCurrentAddressReallyTheCurrent && ProfileService.AskIfDeviateFromRoute)
            {
                DialogService.Confirm(new ConfirmConfig
                {
                    Message = _stopToNavigateIsNotCurrent,
                    OkText = _navigateText,
                    CancelText = _backText,
                    OnAction = async confirmRecalculation =>
                    {
                        if (confirmRecalculation)
                        {
                            await RecalculateRouteFromGivenPosition(CurrentNextStop);
                            _isCurrentAddressReallyTheCurrent = true;
                            // Navigation is started on a worker thread through Task.Run.
                            await Task.Run(() => NavigationService.NagivateToAddress(CurrentNextStop, _vehicleType));
                        }
                    }
                });
            }
            else
            {
                await Task.Run(() => NavigationService.NagivateToAddress(CurrentNextStop, _vehicleType));
            }

            CommandRun = false;
        }

        public virtual ICommand MarkAddressAsDone => new MvxAsyncCommand(MarkAddressAsDoneAsync);

        /// <summary>
        /// Reloads first, so the Delivered flag and the stop identity are fresh. If the reload
        /// failed and CurrentNextStop is missing or belongs to another stop, the method returns
        /// without any message.
        /// </summary>
        private async Task MarkAddressAsDoneAsync()
        {
            CommandRun = true;
            await LoadData();
            if (CurrentNextStop?.GroupIdentifier != _stopId)
            {
                CommandRun = false;
                return;
            }
            if (CurrentNextStop.Delivered)
            {
                DialogService.Toast(_stopAlreadyHandled);
                CommandRun = false;
                return;
            }
            // The deviation text is used only when the stop is not current and the profile asks
            // about deviations; otherwise the plain next-stop prompt is shown.
            var messageToDisplay = !_isCurrentAddressReallyTheCurrent && ProfileService.AskIfDeviateFromRoute ? _stopToResolveIsNotCurrent : _nextStopText;
            DialogService.Confirm(new ConfirmConfig
            {
                Message = messageToDisplay,
                OkText = _yesText,
                CancelText = _noText,
                OnAction = confirmMarkAsDone =>
                {
                    if (confirmMarkAsDone)
                    {
                        HandleResolveAsHandled();
                    }
                }
            });
            // Cleared right after the dialog is shown, before the user answers.
            CommandRun = false;
        }

        /// <summary>
        /// A failed recalculation only logs and shows a toast. The confirm handler in
        /// NavigateToAddressAsync still navigates afterwards.
        /// </summary>
        private async Task RecalculateRouteFromGivenPosition(DeliveryAddress deliveryAddress)
        {
            try
            {
                await Service.RecalculateRouteFromGivenPosition(deliveryAddress);
            }
            catch (Exception e)
            {
                LogService.Error("Error during recalculating route", e);
                DialogService.Toast(_recalculationError);
            }
        }

        /// <summary>
        /// Survey results arrive through the messenger. The stop is reloaded, so its parcels carry
        /// the answers just stored, and resolved automatically only when at least one parcel has a
        /// survey and every such survey has answers. Being async void, any exception raised in
        /// here is not observed by the publisher.
        /// </summary>
        private async void HandleResolveAsHandled(ReporterResultMessage d)
        {
            await LoadData();
            if (!AllParcelsExcludeSurvey && AllParcelsSurveyFinished)
            {
                await HandleResolveAsHandled();
            }
        }

        /// <summary>
        /// Reloads the stop and checks it before resolving. For the current stop, MarkAsDone(true,
        /// false) resolves it without forced recalculation and then loads the next stop. For a
        /// non-current stop, MarkAsDone(false, true) forces recalculation and stays on the stop. On
        /// success this view closes; on failure a recalculation-not-triggered toast follows
        /// MarkAsDone's own failure toast.
        /// </summary>
        private async Task HandleResolveAsHandled()
        {
            await LoadData();
            if (CurrentNextStop?.GroupIdentifier != _stopId)
            {
                return;
            }

            var shouldRecalculate = !_isCurrentAddressReallyTheCurrent;

            var isCompleted = await MarkAsDone(_isCurrentAddressReallyTheCurrent, shouldRecalculate);

            if (isCompleted && shouldRecalculate)
            {
                Close(this);
            }

            if (!isCompleted && shouldRecalculate)
            {
                DialogService.Toast(_recalculationNotTriggered);
            }

            // _stopId and CurrentNextStop may have changed, so all bindings are refreshed.
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// The service receives the last known location and the recalculation flag. The returned
        /// value is the service result, and a success or failure toast is shown for it.
        /// </summary>
        private async Task<bool> MarkAsDone(bool shouldLoadNextAddress, bool forceRecalculation)
        {
            var lastKnownLocation = await LocationService.GetLastKnownLocationAsync();

            if (await Service.MarkAsResolved(CurrentNextStop, lastKnownLocation, forceRecalculation))
            {
                DialogService.Toast(TextSource.GetText("MarkedAsDone"));

                if (shouldLoadNextAddress)
                {
                    await LoadNextAddress();
                }

                return true;
            }

            DialogService.Toast(TextSource.GetText("MarkedAsDoneNotSuccesfull"));
            return false;
        }

        /// <summary>
        /// GetNextAddress returning null or empty means the route is finished. _stopId is then set
        /// back to the resolved stop's identifier, and the route fields go to
        /// SynchronizationViewModel. Otherwise the new stop becomes current and is loaded under the
        /// busy indicator.
        /// </summary>
        private async Task LoadNextAddress()
        {
            CommandRun = true;

            _stopId = await Service.GetNextAddress(_stopId);

            if (string.IsNullOrEmpty(_stopId))
            {
                _stopId = CurrentNextStop.GroupIdentifier;
                DialogService.Toast(new ToastConfig(TextSource.GetText("RouteDone")));

                ShowViewModel<SynchronizationViewModel, SynchronizationViewModelInitParams>(
                    new SynchronizationViewModelInitParams(
                        _routeName,
                        _routeCode,
                        _routeDescription,
                        _routeDateCode,
                        _endReadableAddress,
                        _endLatitude,
                        _endLongitude,
                        _vehicleType));
            }
            else
            {
                _isCurrentAddressReallyTheCurrent = true;
                await RunWithBusyIndicator(async () => await LoadData(), TextSource.GetText("LoadingMessage"));
            }

            CommandRun = false;
        }

        /// <summary>
        /// Applies the same deviation confirmation as navigation before a parcel is handled. A new
        /// command is built on every read.
        /// </summary>
        public virtual ICommand SelectParcel => new MvxAsyncCommand<Parcel>(async parcel =>
        {
            if (!_isCurrentAddressReallyTheCurrent && ProfileService.AskIfDeviateFromRoute)
            {
                DialogService.Confirm(new ConfirmConfig
                {
                    Message = _stopToResolveIsNotCurrent,
                    OkText = _yesText,
                    CancelText = _noText,
                    OnAction = async confirmSelectParcel =>
                    {
                        if (confirmSelectParcel)
                        {
                            await HandleSelectedParcel(parcel);
                        }
                    }
                });
            }
            else
            {
                await HandleSelectedParcel(parcel);
            }

            // On the confirmation path this runs as soon as the dialog is shown, not after the
            // answer.
            CommandRun = false;
        });

        /// <summary>
        /// When the profile's ShowCalculator setting is on, it takes precedence and opens the
        /// returns entry for any parcel. Otherwise parcels without a survey are ignored. A new
        /// reporter navigation singleton is registered for this parcel, replacing any earlier one,
        /// and its first question is shown; the answers come back later as a ReporterResultMessage.
        /// </summary>
        protected async Task HandleSelectedParcel(Parcel parcel)
        {
            if (ProfileService.ShowCalculator)
            {
                ShowViewModel<Returns.ReturnEntryViewModel>();
                return;
            }

            if (parcel.Survey == null)
            {
                return;
            }

            CommandRun = true;

            Mvx.RegisterSingleton<IReporterNavigationService>(new ReporterNavigationService(parcel.ParcelId, parcel.Survey));

            await Mvx.Resolve<IReporterNavigationService>().ShowFirstQuestion();
        }

        /// <summary>
        /// Builds a new collection on every read. CurrentNextStop must be set, or the read throws.
        /// </summary>
        public ObservableCollection<Parcel> Parcels => new ObservableCollection<Parcel>(CurrentNextStop.Parcels);

        /// <summary>
        /// With no parcels, All returns true, so this flag and AllParcelsSurveyFinished are both
        /// true. In that case FinishStopAllowed is true and no automatic resolve happens.
        /// </summary>
        public bool AllParcelsExcludeSurvey => Parcels.All(p => p.Survey == null);

        public bool AllParcelsIncludeSurvey => Parcels.All(p => p.Survey != null);

        /// <summary>
        /// Example: parcel A has no survey and parcel B has an answered survey. This gives true,
        /// AllParcelsExcludeSurvey false and AllParcelsIncludeSurvey false, so FinishStopAllowed is
        /// true.
        /// </summary>
        public bool AllParcelsSurveyFinished => Parcels.Where(ps => ps.Survey != null).All(p => p.SurveyAnswers != null);

        public bool FinishStopAllowed => AllParcelsExcludeSurvey || AllParcelsSurveyFinished;

        /// <summary>
        /// Returns early when no subscription was ever made. Otherwise it unsubscribes under the
        /// same lock that created the token, then clears it.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            lock (_mutex)
            {
                if (_token == null)
                {
                    return;
                }

                MessengerService?.Unsubscribe<ReporterResultMessage>(_token);
                _token.Dispose();
                _token = null;
            }
        }

        /// <summary>
        /// Plain data object written to and read from the state bundle. Its properties mirror the
        /// fields that Prepare fills.
        /// </summary>
        public class SavedState
        {
            public string StopId { get; set; }

            public bool IsCurrent { get; set; }

            public VehicleType VehicleType { get; set; }

            public bool Delivered { get; set; }

            public string RouteName { get; set; }

            public string RouteCode { get; set; }

            public string RouteDescription { get; set; }

            public ulong RouteDateCode { get; set; }

            public string EndLocationReadableAddress { get; set; }

            public double EndLocationLatitude { get; set; }

            public double EndLocationLongitude { get; set; }
        }
    }
}
