/*
 * View model for one grouped delivery stop: it shows the stop's parcels, lets the courier pick
 * parcels for a survey, navigate to the stop and mark it done. Prepare or ReloadFromBundle set the
 * stop id, the "is current" flag and the vehicle type. LoadData then fetches the stop, picks a
 * marker icon and assigns CurrentNextStop, which refills the parcel collection that every count
 * and flag reads. Survey results arrive through a messenger subscription made in LoadData and
 * released in Dispose. They feed the same resolve path as the MarkAddressAsDone command, which
 * either loads the next address or closes the view. CommandRun is set while a command runs and
 * disables the survey command.
 */
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Plugin.Location;
using MvvmCross.ViewModels;
using MvvmCross.IoC;
using Plugin.Settings.Abstractions;
using Evrinor.Core.Interfaces;
using Evrinor.Core.ViewModels.InitParams;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Evrinor.Core.Messages;
using MvvmCross.Plugin.Messenger;
using QualaDor.Reporter.Lib.Core;
using QualaDor.Reporter.Lib.Core.Domain;
using Evrinor.Core.Models.ReporterExtensions;
using Evrinor.Core.ValueConverters;
using Evrinor.Core.Services;
using Evrinor.Core.Models.Mvx.Messages;
using Evrinor.Service.Stubs;
using Evrinor.Core.Models;
using Evrinor.Core.Interfaces.EvrinorService;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;

namespace Evrinor.Core.ViewModels
{
    public class GroupedStopViewModel : BaseMapsViewModel<IDeliveryService>,
        IMvxViewModel<GroupedStopViewModelInitParams>
    {
        private string _stopId;
        /// <summary>
        /// When false and the profile asks about deviations, navigating and resolving first ask the
        /// user, and resolving forces a route recalculation.
        /// </summary>
        private bool _isCurrentAddressReallyTheCurrent;
        private VehicleType _vehicleType;
        private bool _delivered;
        /// <summary>
        /// Subscription for ReporterResultMessage, created once by the first LoadData and released
        /// in Dispose.
        /// </summary>
        private MvxSubscriptionToken _token;
        private IContractService _contractService;

        [MvxInject]
        public IRouteNavigationService NavigationService { get; set; }

        [MvxInject]
        public IDeliveryService DeliveryService { get; set; }

        public IContractService ContractService
        {
            get
            {
                // Resolved from the container on first access and cached for later calls.
                _contractService = _contractService ?? MvvmCross.Mvx.Resolve<IContractService>();
                return _contractService;
            }
        }

        /// <summary>
        /// Marker icons are loaded in Start and one of them is chosen per stop in LoadData.
        /// </summary>
        private PresentableModels.PresentableDeliveryAddress _currentNextStop;
        private byte[] _markerIcon;
        private byte[] _markerIconContract;
        private byte[] _preMarkerIconContract;
        private bool _commandRun;

        private string _nextStopText => TextSource.GetText("NavigateToNextStop");
        private string _navigateText => BaseTextSource.GetText("NavigateText");
        private string _backText => BaseTextSource.GetText("BackText");
        private string _stopAlreadyHandled => TextSource.GetText("StopAlreadyMarkedAsHandled");
        private string _notAllItemsHavebeenCompleted => TextSource.GetText("NotAllItemsHavebeenCompleted");
        private string _yesText => BaseTextSource.GetText("YesText");
        private string _noText => BaseTextSource.GetText("NoText");
        private string _stopToNavigateIsNotCurrent => TextSource.GetText("StopToNavigateIsNotCurrent");
        private string _stopToResolveIsNotCurrent => TextSource.GetText("StopToResolveIsNotCurrent");
        private string _recalculationNotTriggered => TextSource.GetText("RecalculationNotTriggered");
        private string _recalculationError => TextSource.GetText("RecalculationError");
        private string _refreshFailed => TextSource.GetText("RefreshFailed");
        /// <summary>
        /// Guards creation and release of _token, so LoadData and Dispose do not interleave on it.
        /// </summary>
        public readonly object _mutex = new object();

        /// <summary>
        /// Created on the first stop assignment and then refilled in place, so bindings and the
        /// item handler stay on one instance.
        /// </summary>
        private FullyObservableCollection<Parcel> loadedParcels;

        public GroupedStopViewModel()
        {
            LoadingMessage = TextSource.GetText("LoadingMessage");
            AllowLogoutDetection = true;
            AllowCacheCheck = true;
        }

        public void Prepare(GroupedStopViewModelInitParams initParams)
        {
            _stopId = initParams.StopId;
            _isCurrentAddressReallyTheCurrent = initParams.IsCurrentAddressReallyTheCurrent;
            _vehicleType = initParams.VehicleType;
            _delivered = initParams.Delivered;
            // The vehicle type is also handed to the base class.
            SetVehicleType(_vehicleType);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            // Restores the fields written by SaveStateToBundle, so the same stop is shown again
            // after the view model is recreated.
            var savedState = state.Read<SavedState>();
            _stopId = savedState.StopId;
            _isCurrentAddressReallyTheCurrent = savedState.IsCurrent;
            _vehicleType = savedState.VehicleType;
            _delivered = savedState.Delivered;
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            bundle.Write(new SavedState
            {
                StopId = _stopId,
                IsCurrent = _isCurrentAddressReallyTheCurrent,
                VehicleType = _vehicleType,
                Delivered = _delivered
            });
        }

        public override void Start()
        {
            RunWithBusyIndicator(() =>
            {
                base.Start();

                //Load assets
                _markerIcon = AssetService.GetImageBytes("marker.png");
                _markerIconContract = AssetService.GetImageBytes("ic_marker_contract.png");
                _preMarkerIconContract = AssetService.GetImageBytes("ic_marker_contract_pre.png");
            }, LoadingMessage);
        }

        public PresentableModels.PresentableDeliveryAddress CurrentNextStop
        {
            get => _currentNextStop; set
            {
                this.RaiseAndSetIfChanged(ref _currentNextStop, value, () => CurrentNextStop);
                if (loadedParcels == null)
                {
                    // OrderBy on a bool puts parcels with unfinished surveys (false) first, then
                    // sorts by ParcelId; e.g. A done, C open, B open gives B, C, A.
                    loadedParcels = new FullyObservableCollection<Parcel>(CurrentNextStop.Parcels.OrderBy(p => p.SurveyHasBeenCompleted).ThenBy(p => p.ParcelId));
                    // A property change on any parcel, such as HasBeenSelected, re-raises the
                    // counts and the command property, so the view fetches a fresh command and
                    // rechecks CanExecute.
                    loadedParcels.ItemPropertyChanged += (sender, e) =>
                    {
                        RaisePropertyChanged(() => NumberOfSelectedItems);
                        RaisePropertyChanged(() => NumberOfCompletedItems);
                        RaisePropertyChanged(() => FillInSurveyForSelectedParcelsCommand);
                    };
                }
                else
                {
                    // Clearing and re-adding keeps the handler attached once; a new collection
                    // here would lose it.
                    loadedParcels.Clear();
                    foreach (var element in CurrentNextStop.Parcels.OrderBy(p => p.SurveyHasBeenCompleted).ThenBy(p => p.ParcelId))
                    {
                        loadedParcels.Add(element);
                    }
                }
                // Every property below is computed from Parcels, so each is re-raised after the
                // refill.
                RaisePropertyChanged(() => Parcels);
                RaisePropertyChanged(() => TotalNumberOfItems);
                RaisePropertyChanged(() => NumberOfCompletedItems);
                RaisePropertyChanged(() => AllParcelsExcludeSurvey);
                RaisePropertyChanged(() => AllParcelsIncludeSurvey);
                RaisePropertyChanged(() => AllParcelsSurveyFinished);
                RaisePropertyChanged(() => FinishStopAllowed);
            }
        }

        public override async Task LoadData()
        {
            lock (_mutex)
            {
                // LoadData runs on every reload, message and resolve, so the subscription is made
                // only on the first call.
                if (_token == null)
                {
                    _token = MessengerService.SubscribeOnMainThread<ReporterResultMessage>(HandleResolveAsHandled);
                }
            }

            try
            {
                DeliveryAddress retrievedItem = await Service.GetDeliveryDetails(_stopId, ViewModelLifeCycleCanellationTokenSource.Token);

                // A parcel with a contract constraint gets a contract marker; the pre-marker is chosen
                // when the contract check reports a pre-nine or pre-twelve contract.
                var parcelWithConstraint = retrievedItem.Parcels.Any(parcel => parcel.Constraints.Any(constraint => constraint.ConstraintType == ConstraintType.CONTRACT));
                byte[] chosenIcon;
                if (parcelWithConstraint)
                {
                    chosenIcon = ContractService.HasPreNineOrPreTwelveContract(SettingsService.Domain, retrievedItem)
                        ? _preMarkerIconContract
                        : _markerIconContract;
                }
                else
                {
                    chosenIcon = _markerIcon;
                }
                // Assigning the stop rebuilds Parcels first, which selectAllViableInGroup needs.
                CurrentNextStop = new PresentableModels.PresentableDeliveryAddress(retrievedItem, chosenIcon);

                // Each load resets the selection, so manual toggles are overwritten by the default
                // selection.
                selectAllViableInGroup();
            }
            catch (Exception e)
            {
                // A failed fetch leaves the previous stop and parcels in place, which may be no
                // stop or the one before _stopId, so callers that resolve the stop check that it is
                // the stop of _stopId; the cached route is still published below.
                LogService.Error("Error during retrieving the delivery details", e);
                DialogService.Toast(new ToastConfig(_refreshFailed));
            }

            // The cached route state is published whether or not the fetch above succeeded.
            var possibleCachedRoute = await Service.GetCachedSimpleRoute();
            if (possibleCachedRoute != null)
            {
                MessengerService.Publish(new RecalculateMessage(this, possibleCachedRoute.RecalculationState, possibleCachedRoute.LastCalculationTimeUtc));
            }
        }

        public ICommand SelectAllViableInGroupCommand => new MvxCommand(selectAllViableInGroup);

        /// <summary>
        /// A new command is built on every get; the third argument disallows concurrent executions.
        /// </summary>
        public ICommand FillInSurveyForSelectedParcelsCommand => new MvxAsyncCommand(HandleSelectedParcels, () => FillInSurveyForSelectedParcelsCommandCanExecute, false);

        /// <summary>
        /// E.g. two selected parcels and no command running enables it; zero selected disables it.
        /// </summary>
        private bool FillInSurveyForSelectedParcelsCommandCanExecute => !CommandRun && NumberOfSelectedItems > 0;

        private void selectAllViableInGroup()
        {
            // Nothing is loaded yet before the first successful LoadData.
            if (Parcels == null) return;
            foreach (var parcel in Parcels)
            {
                // Selects parcels that can be selected and have an open survey, and deselects all
                // others; e.g. a completed parcel becomes unselected.
                parcel.HasBeenSelected = parcel.CanBeSelected && !parcel.SurveyHasBeenCompleted;
            }
        }

        /// <summary>
        /// With no parcels loaded, every count is 0.
        /// </summary>
        public int NumberOfSelectedItems => Parcels?.Count(arg => arg.HasBeenSelected) ?? 0;

        public int NumberOfCompletedItems => Parcels?.Count(arg => arg.SurveyHasBeenCompleted) ?? 0;

        public int TotalNumberOfItems => Parcels?.Count() ?? 0;

        public override async Task ReloadData()
        {
            // The route is updated first, with an unauthorized error leading to logout, and the
            // stop is then reloaded from it.
            await RunWithGenericErrorHandeling(async () => await DeliveryService.UpdateRoute(ViewModelLifeCycleCanellationTokenSource.Token, "GroupedStopViewModel.ReloadData"),
                CreateErrorConfig("", "", "", () => LogOutUnauthorizedUserWithMessage()));
            await LoadData();
        }

        /// <summary>
        /// True while a navigate, resolve or survey command runs; it disables the survey command.
        /// </summary>
        public bool CommandRun
        {
            get => _commandRun;
            set
            {
                this.RaiseAndSetIfChanged(ref _commandRun, value, () => CommandRun);
            }
        }

        public override ICommand NavigateToAddress => new MvxAsyncCommand(NavigateToAddressAsync);

        private async Task NavigateToAddressAsync()
        {
            CommandRun = true;

            // The user is asked only for a non-current stop when the profile asks about
            // deviations; cancelling does nothing.
            if (!_isCurrentAddressReallyTheCurrent && ProfileService.AskIfDeviateFromRoute)
            {
                DialogService.Confirm(new ConfirmConfig()
                {
                    Message = _stopToNavigateIsNotCurrent,
                    OkText = _navigateText,
                    CancelText = _backText,
                    OnAction = async confirmRecalculation =>
                    {
                        if (confirmRecalculation)
                        {
                            // The route is recalculated from this stop and the stop is then
                            // treated as current, so a later resolve does not force recalculation.
                            await RecalculateRouteFromGivenPosition(CurrentNextStop);
                            _isCurrentAddressReallyTheCurrent = true;
                            // Navigation is started off the calling thread.
                            await Task.Run(() => NavigationService.NagivateToAddress(CurrentNextStop, _vehicleType));
                        }
                    }
                });
            }
            else
            {
                await Task.Run(() => NavigationService.NagivateToAddress(CurrentNextStop, _vehicleType));
            }

            // Confirm returns without waiting for the answer, so this runs before OnAction does.
            CommandRun = false;
        }

        public virtual ICommand MarkAddressAsDone => new MvxAsyncCommand(MarkAddressAsDoneAsync);

        private async Task MarkAddressAsDoneAsync()
        {
            CommandRun = true;

            //Compare Items

            await LoadData();
            // A failed fetch can leave another stop loaded; in that case nothing is resolved.
            if (CurrentNextStop?.GroupIdentifier != _stopId)
            {
                CommandRun = false;
                return;
            }
            // Only a warning: marking continues with unfinished items.
            if (NumberOfCompletedItems != TotalNumberOfItems)
            {
                DialogService.Toast(_notAllItemsHavebeenCompleted);
            }

            if (CurrentNextStop.Delivered)
            {
                DialogService.Toast(_stopAlreadyHandled);
                CommandRun = false;
                return;
            }

            string dialogMessage;
            // Picks the prompt: a deviation warning for a non-current stop, otherwise the normal
            // next-stop question.
            if (!_isCurrentAddressReallyTheCurrent && ProfileService.AskIfDeviateFromRoute)
            {
                dialogMessage = _stopToResolveIsNotCurrent;
            }
            else
            {
                dialogMessage = _nextStopText;
            }

            DialogService.Confirm(new ConfirmConfig()
            {
                Message = dialogMessage,
                OkText = _yesText,
                CancelText = _noText,
                OnAction = confirmMarkAsDone =>
                {
                    if (confirmMarkAsDone)
                    {
                        // On yes, this uses the same resolve path as incoming survey results.
                        HandleResolveAsHandled();
                    }
                }
            });
            CommandRun = false;
        }

        /// <summary>
        /// Errors are logged and toasted but not rethrown, so the caller goes on to navigate even
        /// when recalculation failed.
        /// </summary>
        private async Task RecalculateRouteFromGivenPosition(Models.DeliveryAddress deliveryAddress)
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
        /// Reacts to survey results from the messenger. The stop is reloaded, so its parcels carry
        /// the answers just stored, and marked done only when at least one parcel has a survey and
        /// every survey has answers.
        /// </summary>
        private async void HandleResolveAsHandled(ReporterResultMessage message)
        {
            await LoadData();
            // E.g. two parcels with surveys, both answered, proceed; a stop without any survey
            // returns and must be marked by hand.
            if (AllParcelsExcludeSurvey || !AllParcelsSurveyFinished) return;
            await HandleResolveAsHandled();
        }

        private async Task HandleResolveAsHandled()
        {
            // The stop is reloaded and checked again, because this can run long after the last
            // load.
            await LoadData();
            if (CurrentNextStop?.GroupIdentifier != _stopId)
            {
                return;
            }
            // For the current stop this calls MarkAsDone(true, false) and loads the next address
            // on success. For a non-current stop it calls MarkAsDone(false, true) and closes on
            // success, or toasts that recalculation was not triggered.
            var shouldRecalculate = !_isCurrentAddressReallyTheCurrent;
            var markedAsDone = await MarkAsDone(_isCurrentAddressReallyTheCurrent, shouldRecalculate);
            if (markedAsDone && shouldRecalculate)
            {
                Close(this);
            }

            if (!markedAsDone && shouldRecalculate)
            {
                DialogService.Toast(_recalculationNotTriggered);
            }

            // Rebinds everything, since the stop and parcels may have changed.
            RaiseAllPropertiesChanged();
        }

        private async Task<bool> MarkAsDone(bool shouldLoadNextAddress, bool forceRecalculation)
        {
            // The last known position is sent with the resolved stop.
            GeoLocation lastKnownLocation = await LocationService.GetLastKnownLocationAsync();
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
        /// Advances _stopId to the next stop in the route, or closes the view when the route is
        /// finished.
        /// </summary>
        private async Task LoadNextAddress()
        {
            CommandRun = true;
            // An empty or null id means no further stop.
            _stopId = await Service.GetNextAddress(_stopId);
            if (string.IsNullOrEmpty(_stopId))
            {
                // Restores the id of the loaded stop, so _stopId stays valid while the view
                // closes.
                _stopId = CurrentNextStop.GroupIdentifier;
                DialogService.Toast(new ToastConfig(TextSource.GetText("RouteDone")));
                Close(this);
            }
            else
            {
                // The next stop in the route is by definition the current one.
                _isCurrentAddressReallyTheCurrent = true;
                await RunWithBusyIndicator(async () => await LoadData(), TextSource.GetText("LoadingMessage"));
            }
            CommandRun = false;
        }

        public virtual ICommand SelectParcel => new MvxCommand<Parcel>(parcel =>
        {
            // The collection's item handler updates the counts after the toggle.
            parcel.HasBeenSelected = !parcel.HasBeenSelected;
            RaisePropertyChanged(() => Parcels);
        });

        protected async Task HandleSelectedParcels()
        {
            var parcels = Parcels?.Where(pc => pc.HasBeenSelected);
            // Without a selection nothing is shown and CommandRun stays untouched.
            if (parcels == null || !parcels.Any()) return;

            CommandRun = true;

            var tuple = MvvmCross.Mvx.Resolve<IEvrinorCustomerLogic>().GetSurveyForParcels(parcels, CurrentNextStop.Location);
            // Each run registers a new navigation service built from the survey for the selected
            // parcels, replacing any earlier one before its first question is shown.
            MvvmCross.Mvx.RegisterSingleton<IReporterNavigationService>(new ReporterNavigationService(tuple.Item2, tuple.Item1));
            await MvvmCross.Mvx.Resolve<IReporterNavigationService>().ShowFirstQuestion();

            CommandRun = false;
        }

        public FullyObservableCollection<Parcel> Parcels => loadedParcels;

        /// <summary>
        /// With nothing loaded, Exclude is true, Include is false and Finished is true, so
        /// FinishStopAllowed is true; All on an empty collection is also true.
        /// </summary>
        public bool AllParcelsExcludeSurvey => Parcels == null ? true : Parcels.All(p => p.Survey == null);

        public bool AllParcelsIncludeSurvey => Parcels == null ? false : Parcels.All(p => p.Survey != null);

        /// <summary>
        /// Parcels without a survey are ignored; e.g. one answered survey plus one parcel without a
        /// survey gives true.
        /// </summary>
        public bool AllParcelsSurveyFinished => Parcels == null ? true : Parcels.Where(ps => ps.Survey != null).All(p => p.SurveyAnswers != null);

        public bool FinishStopAllowed => AllParcelsExcludeSurvey || AllParcelsSurveyFinished;

        /// <summary>
        /// The base is disposed first; a null token returns early, so repeated calls are harmless.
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
        /// Bundle payload with the four values needed to rebuild the view model.
        /// </summary>
        public class SavedState
        {
            public string StopId { get; set; }

            public bool IsCurrent { get; set; }

            public VehicleType VehicleType { get; set; }
            public bool Delivered { get; set; }
        }
    }
}
