/*
 * Drives the route overview screen for a delivery driver. It loads a route by name, code and date
 * code from the delivery service, turns its delivery addresses into presentable stops with marker
 * icons, and shows them as one list together with uncleansed stops and the end location. Prepare
 * receives the route identity and Start loads assets and texts. LoadData, which ReloadData also
 * runs after a route update or a finished recalculation, fills Route, the claimed address,
 * Locations and TanglingLegs in that order, because later steps read what earlier ones set. The
 * route identity is restored from the bundle or, failing that, from the cached simple route.
 * Selecting an item opens a screen that depends on the item's type, and releasing the route sends
 * queued tasks before unclaiming it and navigating back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;
using Acr.UserDialogs;
using QualaDor.Plugins.Queue;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Plugin.Location;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Evrinor.Core.Converters;
using Evrinor.Core.Helpers;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Interfaces.EvrinorService;
using Evrinor.Core.Models;
using Evrinor.Core.Models.Interface;
using Evrinor.Core.Models.Mvx.Messages;
using Evrinor.Core.Models.Navigation;
using Evrinor.Core.Models.Utils;
using Evrinor.Core.PresentableModels;
using Evrinor.Core.ViewModels.InitParams;

namespace Evrinor.Core.ViewModels
{
    /// <summary>
    /// Combines the map base view model with route-specific loading and commands; the generic
    /// init-parameter interface lets navigation pass RouteViewModelInitParams into Prepare.
    /// </summary>
    public class RouteViewModel : BaseMapsViewModel<IDeliveryService>, IActiveViewModel, IMvxViewModel<RouteViewModel.RouteViewModelInitParams>, ILocationsViewModel
    {
        /// <summary>
        /// Keys looked up in the base text source for the release-route confirmation dialog.
        /// </summary>
        private const string locReleaseRouteTitle = "ReleaseRouteTitle";
        private const string locReleaseRouteMessage = "ReleaseRouteMessage";

        /// <summary>
        /// Keys for the busy indicator text and the failure message used while the route is
        /// unclaimed.
        /// </summary>
        private const string locCompleteReleaseRouteBusy = "CompleteReleaseRouteBusy";
        private const string locCompleteReleaseRouteFailed = "CompleteReleaseRouteFailed";

        private const string locRelocateStartLocationTitle = "RelocateStartLocationTitle";
        private const string locRelocateStartLocationMessage = "RelocateStartLocationMessage";

        private const string locYesText = "YesText";
        private const string locNoText = "NoText";

        private const string locStillBusySendingTitle = "StillBusySendingTitle";

        /// <summary>
        /// Distance in metres between the route start and the current position above which the
        /// driver is asked about recalculating; 300 m triggers the question, 200 m does not.
        /// </summary>
        private const int startLocationQuestionDistance = 250;

        /// <summary>
        /// Set while ReleaseRoute runs and read by that command's can-execute check, so a second
        /// release cannot start during the first.
        /// </summary>
        private bool isReleasingRoute;

        private IDeliveryService _deliveryService;
        private IQueueService _queueService;
        private IContractService _contractService;
        private IQueueHelper _queueHelper;

        /// <summary>
        /// Services are resolved from the container on first access and cached in their backing
        /// fields, so none of them is needed at construction.
        /// </summary>
        public IDeliveryService DeliveryService => this._deliveryService ??
                                                  (this._deliveryService = Mvx.Resolve<IDeliveryService>());

        [MvxInjectAttribute] public IRouteNavigationService NavigationService { get; set; }
        public IQueueService QueueService => this._queueService = this._queueService ?? Mvx.Resolve<IQueueService>();

        public IContractService ContractService => this._contractService = this._contractService ?? Mvx.Resolve<IContractService>();

        public IQueueHelper QueueHelper => this._queueHelper ?? (this._queueHelper = Mvx.Resolve<IQueueHelper>());

        // This is the init parameter object we expect

        public class RouteViewModelInitParams
        {
            public RouteViewModelInitParams()
            {
            }

            /// <summary>
            /// A routeDateCode of 0 means no date code was given; ReloadFromBundle only restores a
            /// saved value while the field is still 0.
            /// </summary>
            public RouteViewModelInitParams(string name, string code, ulong routeDateCode = 0, bool askChangeStartLocation = false)
            {
                this.RouteName = name;
                this.RouteCode = code;
                this.AskChangeStartLocation = askChangeStartLocation;
                this.RouteDateCode = routeDateCode;
            }

            public string RouteName { get; set; }
            public string RouteCode { get; set; }

            /// <summary>
            /// When route not claimed yet, one can only download a new route if the DateTime of the release op that org route is provided
            /// </summary>
            public ulong RouteDateCode { get; set; }

            /// <summary>
            /// When true, CheckStartLocation may offer once to recalculate the route from the
            /// current position if the driver is far from the start.
            /// </summary>
            public bool AskChangeStartLocation { get; set; }
        }

        private string _name;
        private string _code;
        private ulong _routeDateCode;
        private bool _askChangeStartLocation;
        /// <summary>
        /// Set while the relocate-start dialog is showing, so location updates that arrive in the
        /// meantime don't open a second one.
        /// </summary>
        private bool _relocateStartDialogOpen;

        /// <summary>
        /// Marker images are loaded in Start and assigned per stop in ConvertLocations; the
        /// Contract variants are used for stops whose parcels carry a contract constraint.
        /// </summary>
        private byte[] _markerIcon;
        private byte[] _currentMarkerIcon;
        private byte[] _doneMarkerIcon;

        private byte[] _markerIconContract;
        private byte[] _currentMarkerIconContract;
        private byte[] _preMarkerIconContract;
        private byte[] _doneMarkerIconContract;

        /// <summary>
        /// Starts true, so nothing reads as empty before the first load; the Locations getter
        /// recomputes it on every read.
        /// </summary>
        private bool _hasAvailableLocations = true;

        private Evrinor.Core.Models.Route _route;

        private int _routeStops;
        private bool _showDoneItems;

        /// <summary>
        /// _allLocations holds every converted stop; _providedLocations is the filtered and sorted
        /// copy that Locations returned last.
        /// </summary>
        private ObservableCollection<PresentableDeliveryAddress> _allLocations;
        private ObservableCollection<PresentableDeliveryAddress> _providedLocations;

        /// <summary>
        /// Uncleansed stops from the route, listed ahead of the deliveries in RouteItemList.
        /// </summary>
        private IEnumerable<IUncleansedStop> _tanglingLegs;

        private string _arrivalText;

        // Strings
        private string _showAllItemsText;
        private string _showMapsText;
        private string _googleNavigationByDefaultText;
        private string _addNewAddressText;

        /// <summary>
        /// Turns on the base class's logout detection and cache check for this screen and reads the
        /// loading message once.
        /// </summary>
        public RouteViewModel()
        {
            this.AllowLogoutDetection = true;
            this.AllowCacheCheck = true;
            this.LoadingMessage = this.TextSource.GetText("LoadingMessage");
        }
        private DeliveryAddress _currentAddress;

        public void Prepare(RouteViewModelInitParams initParam)
        {
            this._name = initParam.RouteName;
            this._code = initParam.RouteCode;
            this._routeDateCode = initParam.RouteDateCode;
            this._askChangeStartLocation = initParam.AskChangeStartLocation;
       

            // Runs without being awaited: 30 seconds after Prepare the start-location question is
            // switched off, so it is only offered shortly after the route opens, whether or not a
            // position fix arrived in time.
            Task.Factory.StartNew(async () =>
            {
                await Task.Delay(30000);
                this._askChangeStartLocation = false;
            });
        }

        public override void Start()
        {
            base.Start();

            // ConvertLocations reads these arrays, so they must be loaded before any locations are
            // converted.
            this._markerIcon = this.AssetService.GetImageBytes("marker.png");
            this._currentMarkerIcon = this.AssetService.GetImageBytes("currentMarker.png");
            this._doneMarkerIcon = this.AssetService.GetImageBytes("doneMarker.png");

            this._markerIconContract = this.AssetService.GetImageBytes("ic_marker_contract.png");
            this._currentMarkerIconContract = this.AssetService.GetImageBytes("ic_marker_contract_current.png");
            this._preMarkerIconContract = this.AssetService.GetImageBytes("ic_marker_contract_pre.png");
            this._doneMarkerIconContract = this.AssetService.GetImageBytes("ic_marker_contract_done.png");
          
            this.ShowAllItemsText = this.TextSource.GetText("ShowAllItemsLabel");
            this.ShowMapsText = this.TextSource.GetText("ShowMapsText");
            this.GoogleNavigationByDefaultText = this.TextSource.GetText("GoogleNavigationByDefaultText");
            this.AddNewAddressText = this.TextSource.GetText("AddNewAddressText");
        }

        /// <summary>
        /// Saves the route identity so ReloadFromBundle can rebuild it; the date code is stored as
        /// text and parsed back on reload.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            bundle.Data["RouteName"] = this._name;
            bundle.Data["RouteCode"] = this._code;
            bundle.Data["RouteDateCode"] = this._routeDateCode.ToString();
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            // Saved values only fill fields that Prepare left empty, so fresh init parameters take
            // precedence over the bundle.
            if (string.IsNullOrEmpty(this._name))
                this._name = state.Data["RouteName"];

            if (string.IsNullOrEmpty(this._code))
                this._code = state.Data["RouteCode"];

            ulong routeDateCode;
            // A value that fails to parse leaves the date code at 0.
            if (this._routeDateCode == 0 && ulong.TryParse(state.Data["RouteDateCode"], out routeDateCode))
            {
                this._routeDateCode = routeDateCode;
            }
        }

        public Evrinor.Core.Models.Route Route
        {
            get => this._route;
            set
            {
                // The title follows the route description, or becomes empty when the route is
                // cleared, and is set before the change notification for Route.
                this.Title = value != null ? value.RouteDescription : string.Empty;
                this.RaiseAndSetIfChanged(ref this._route, value, () => this.Route);
            }
        }

        public int RouteStops
        {
            get => this._routeStops;
            set
            {
                // Raises PropertyChanged on every assignment, even for the same value, and the
                // Locations getter assigns it on each read.
                this._routeStops = value;
                this.RaisePropertyChanged(() => this.RouteStops);
            }
        }

        public bool ShowDoneItems
        {
            get => this._showDoneItems;

            set
            {
                // RouteItemList is built from Locations, which filters on this flag, so the list
                // is announced again whenever the flag flips.
                if (value != this._showDoneItems)
                {
                    this.RaiseAndSetIfChanged(ref this._showDoneItems, value, () => this.ShowDoneItems);
                    this.RaisePropertyChanged(() => this.RouteItemList);
                }
            }
        }

        public bool HasAvailableLocations
        {
            get => this._hasAvailableLocations;
            set => this.RaiseAndSetIfChanged(ref this._hasAvailableLocations, value, () => this.HasAvailableLocations);
        }
        
        public ObservableCollection<PresentableDeliveryAddress> Locations
        {
            get
            {
                // Each read rebuilds the visible list. Delivered stops are dropped unless
                // ShowDoneItems is on, delivered stops sort by delivery time and open ones by
                // expected arrival. The read also sets RouteStops to the number of undelivered
                // visible stops and HasAvailableLocations to whether anything is visible. Example:
                // three stops, one of them delivered, with ShowDoneItems off gives two stops,
                // RouteStops 2 and HasAvailableLocations true.
                if (this._allLocations != null)
                {
                    var res = this._allLocations
                        .Where((x) => this.ShowDoneItems || !x.Delivered)
                        .OrderBy((x) => x.Delivered ? x.DeliveredTimeUtc : x.ArrivalTimeUtc);

                    this.RouteStops = res.Count((x) => !x.Delivered);
                    this.HasAvailableLocations = res.Any();

                    this._providedLocations = new ObservableCollection<PresentableDeliveryAddress>(res);
                }

                // Before Locations is first assigned this returns null.
                return this._providedLocations;
            }
        
            set
            {
                // The setter stores the unfiltered collection; filtering only happens when the
                // property is read.
                this.RaiseAndSetIfChanged(ref this._allLocations, value, () => this.Locations);
                this.RaisePropertyChanged(() => this.RouteItemList);
            }
        }

        public ObservableCollection<IPresentableRouteDetailItem> RouteItemList
        {
            get
            {
                // Items are joined with Union, which keeps first-occurrence order: uncleansed
                // stops, then visible deliveries, then the route's end location. Any item equal to
                // an earlier one is dropped.
                List<IPresentableRouteDetailItem> endLocation = new List<IPresentableRouteDetailItem>{ this.Route.EndLocation };
                // Reading Locations here also refreshes RouteStops and HasAvailableLocations as a
                // side effect.
                if (this.TanglingLegs != null && this.Locations != null)
                {
                    return new ObservableCollection<IPresentableRouteDetailItem>(this.TanglingLegs.Cast<IPresentableRouteDetailItem>()
                            .Union(this.Locations.Cast<IPresentableRouteDetailItem>().Union(endLocation)));
                }

                // With no uncleansed stops, only the deliveries and the end location are listed.
                if (this.TanglingLegs == null)
                {
                    return new ObservableCollection<IPresentableRouteDetailItem>(this.Locations.Cast<IPresentableRouteDetailItem>().Union(endLocation));
                }

                // Reached only when TanglingLegs is set but Locations is null.
                return new ObservableCollection<IPresentableRouteDetailItem>(this.TanglingLegs
                .Cast<IPresentableRouteDetailItem>()
                .Union(endLocation));
            }
        }

        public IEnumerable<IUncleansedStop> TanglingLegs
        {
            get => this._tanglingLegs;
            set
            {
                this.RaiseAndSetIfChanged(ref this._tanglingLegs, value, () => this.TanglingLegs);
                this.RaisePropertyChanged(() => this.RouteItemList);
            }
        }

        /// <summary>
        /// Set by LoadData to a start and expected-finish time range.
        /// </summary>
        public string ArrivalText
        {
            get => this._arrivalText;
            set => this.RaiseAndSetIfChanged(ref this._arrivalText, value, () => this.ArrivalText);
        }

        public string ShowAllItemsText
        {
            get => this._showAllItemsText;
            set => this.RaiseAndSetIfChanged(ref this._showAllItemsText, value, () => this.ShowAllItemsText);
        }

        public string ShowMapsText
        {
            get => this._showMapsText;
            set => this.RaiseAndSetIfChanged(ref this._showMapsText, value, () => this.ShowMapsText);
        }

        public string GoogleNavigationByDefaultText
        {
            get =>this. _googleNavigationByDefaultText;
            set => this.RaiseAndSetIfChanged(ref this._googleNavigationByDefaultText, value, () => this.GoogleNavigationByDefaultText);
        }

        public string AddNewAddressText
        {
            get => this._addNewAddressText;

            set => this.RaiseAndSetIfChanged(ref this._addNewAddressText, value, () => this.AddNewAddressText);
        }

        /// <summary>
        /// A route counts as missing if the name or code is blank; either one
        /// triggers a restore from the cached simple route.
        /// </summary>
        private bool IsRouteDataMissing =>
            string.IsNullOrWhiteSpace(this._name) ||
            string.IsNullOrWhiteSpace(this._code);
        protected IProgressDialog StillBusySendingDialog { get; set; }

        /// <summary>
        /// Call this to start the Lifecycle of the view model
        /// </summary>
        public override async Task LoadData()
        {
            // Every step runs inside the generic error handler; an invalid-operation error logs
            // the user out with a message.
            await this.RunWithGenericErrorHandeling(async () =>
            {
                // If Prepare and the bundle left the name or code blank, the cached simple route
                // supplies them; without a cache the fields stay as they are.
                if (IsRouteDataMissing)
                {
                    await RestoreRouteFromCache();
                }

                // Route must be set before the following steps, because SetVehicleType, the
                // messages and RouteItemList all read from it.
                this.Route = await this.Service.GetRoute(this._name, this._code, this._routeDateCode, this.ViewModelLifeCycleCanellationTokenSource.Token);

                this.SetVehicleType(this.Route.VehicleType);

                // The claimed address marks the current stop; ConvertLocations compares group
                // identifiers with it, so it is fetched before Locations is assigned.
                this._currentAddress = await this.Service.GetClaimedAddres();
              
                DateTimeOffset? time;
                // If building the offset from LastCalculation throws ArgumentOutOfRangeException,
                // the recalculation message carries no time instead of the load failing.
                try
                {
                    time = new DateTimeOffset?(this.Route.LastCalculation.ToUniversalTime());
                }
                catch (ArgumentOutOfRangeException)
                {
                    time = null;
                }
              
                // Publishes the route's recalculation state and last calculation time to
                // subscribers of RecalculateMessage.
                this.MessengerService.Publish(new RecalculateMessage(this, this.Route.RecalculationState, time));

                // Stops are converted into presentable items with markers and remarks before they
                // are published to the view.
                this.Locations = this.ConvertLocations(this.Route.DeliveryAddresses);
                this.TanglingLegs = this.Route.UncleansedStops;
                // Offers start relocation now in case a position is already known;
                // OnLocationMessage covers fixes that arrive later.
                await this.CheckStartLocation();


                // Builds a range from now to now plus the expected duration on a 12-hour clock
                // with no AM/PM, so at 14:05 with a 1h30 duration it reads "02:05 - 03:35".
                StringBuilder arrivalTextBuilder = new StringBuilder();
                arrivalTextBuilder.Append(DateTime.Now.ToString("hh:mm")).Append(" - ");
                arrivalTextBuilder.Append(DateTime.Now.Add(this.Route.ExpectedDuration).ToString("hh:mm"));
                this.ArrivalText = arrivalTextBuilder.ToString();

                // HasAvailableLocations is only recomputed when Locations is read. With no visible
                // stops, the synchronization screen opens with the route identity and end
                // location, and missing end coordinates are passed as 0.
                if (!this.HasAvailableLocations)
                {
                    this.ShowViewModel<SynchronizationViewModel, SynchronizationViewModelInitParams>(new SynchronizationViewModelInitParams(
                       this._name, this._code, this.Route.RouteDescription, this._routeDateCode, this.Route.EndLocation?.RawAddress, this.Route.EndLocation?.GeoLocation?.Latitude ?? 0, this.Route.EndLocation?.GeoLocation?.Longitude ?? 0, this.Route.VehicleType));
                }

            }, this.CreateErrorConfig(invalidOperationErrorMethod: () => LogOutUnauthorizedUserWithMessage()));
        }
        

        public async Task CheckStartLocation()
        {
            // Every condition must hold: the question is still pending, a position and a route are
            // known, no dialog is open, and the position is more than 250 m from the route start.
            // At 400 m away within the first 30 seconds the dialog shows. At 100 m nothing
            // happens, and the question stays pending for later location updates.
            if (this._askChangeStartLocation && this.CurrentPosition != null && this.Route != null &&
                !this._relocateStartDialogOpen && Utils.DistanceInMetres(this.Route.StartLocation.GeoLocation, this.CurrentPosition) > startLocationQuestionDistance)
            {
                this._relocateStartDialogOpen = true;
                bool relocateStartPosition = false;

                try
                {
                    relocateStartPosition =
                        await
                            this.DialogService.ConfirmAsync(
                                new ConfirmConfig
                                {
                                    Title = this.BaseTextSource.GetText(locRelocateStartLocationTitle),
                                    Message = this.BaseTextSource.GetText(locRelocateStartLocationMessage),
                                    OkText = this.BaseTextSource.GetText(locYesText),
                                    CancelText = this.BaseTextSource.GetText(locNoText)
                                });
                }
                catch (TaskCanceledException)
                {
                    //user ignored the dialog
                }

                // Cleared alike for a yes, a no or a cancelled dialog.
                this._askChangeStartLocation = false; //only ask once
                this._relocateStartDialogOpen = false;
                if (relocateStartPosition)
                {
                    // Only a yes leads to this call, which asks the delivery service to
                    // recalculate the route from the current position.
                    await this.DeliveryService.RecalculateRouteFromGivenPosition(this.CurrentPosition);
                }
            }
        }

        /// <summary>
        /// Picks a marker icon for each stop in priority order: current stop, then delivered, then
        /// pre-nine/pre-twelve contract, then open. The contract variant is used when any parcel
        /// carries a CONTRACT constraint.
        /// </summary>
        private ObservableCollection<PresentableDeliveryAddress> ConvertLocations(IEnumerable<DeliveryAddress> addresses)
        {
            var locations =
                new ObservableCollection<PresentableDeliveryAddress>(
                    addresses.Select((x) => new PresentableDeliveryAddress(x)));

            foreach (var location in locations)
            {
                bool hasContractMarker = location.Parcels.Any(parcel => parcel.Constraints.Any(constraint => constraint.ConstraintType == ConstraintType.CONTRACT));

                // With no claimed address, no stop is marked as current.
                if (_currentAddress != null && location.GroupIdentifier.Equals(this._currentAddress.GroupIdentifier))
                {
                    location.IsCurrent = true;
                    location.MarkerIcon = hasContractMarker ? this._currentMarkerIconContract : this._currentMarkerIcon;
                }
                else if (location.Delivered)
                {
                    location.MarkerIcon = hasContractMarker ? this._doneMarkerIconContract : this._doneMarkerIcon;
                }
                else if (ContractService.HasPreNineOrPreTwelveContract(this.SettingsService.Domain, location))
                {
                    location.MarkerIcon = this._preMarkerIconContract;
                }
                else
                {
                    location.MarkerIcon = hasContractMarker ? this._markerIconContract : this._markerIcon;
                }


                // A stop with several parcels shows a generic remark; a stop with exactly one
                // shows that parcel's own remark.
                location.Remark = location.Parcels.Count > 1 ? this.TextSource.GetText("MultipleParcels") : location.Parcels.First().Remark;
            }

            return locations;
        }

        /// <summary>
        /// Leaves the name, code and date code unchanged when nothing is cached.
        /// </summary>
        private async Task RestoreRouteFromCache()
        {
            var simpleRoute = await this.Service.GetCachedSimpleRoute();
            if (simpleRoute == null)
                return;

            this._name = simpleRoute.Name;
            this._code = simpleRoute.Code;
            this._routeDateCode = simpleRoute.RouteDateCode;
        }

        public override async Task ReloadData()
        {
            await this.RunWithGenericErrorHandeling(async () =>
            {
                // The delivery service refreshes the route first; LoadData then rebuilds the
                // screen from it. The trailing string names the caller of the update.
                await this.DeliveryService.UpdateRoute(this._name, this._code, this._routeDateCode, 
                    this.ViewModelLifeCycleCanellationTokenSource.Token, "RouteViewModel.ReloadData");
            }, this.CreateErrorConfig(invalidOperationErrorMethod: () => LogOutUnauthorizedUserWithMessage()));
            await this.LoadData();
        }


        protected string ConvertAddress(ReadableAddress address)
        {
            // Formats the address as a single line through AddressConverter for the selection
            // confirmation text.
            return new AddressConverter().Convert(address, typeof(string), "{0} {1}{2}, {3} {4};s,h,ha,z,c", null).ToString();
        }

        #region Commands

        /// <summary>
        /// Each read of a command property creates a new command instance.
        /// </summary>
        public virtual ICommand ItemHasBeenSelected
        {
            get
            {
                return new MvxCommand<IPresentableRouteDetailItem>(this.ItemSelected);
            }
        }

        public virtual ICommand ItemHasBeenSelectedButMakeSure
        {
            get
            {
                return new MvxAsyncCommand<PresentableDeliveryAddress>(this.VerifyItemSelected);
            }
        }

        /// <summary>
        /// Asks the driver to confirm the chosen address. A cancelled dialog, including
        /// cancellation through the view model lifetime token, is swallowed and nothing opens.
        /// </summary>
        private async Task VerifyItemSelected(PresentableDeliveryAddress selectedItem)
        {
            try
            {
                if (await this.DialogService.ConfirmAsync(string.Format(this.BaseMapsTextSource.GetText("DeliveryItemSelected"), this.ConvertAddress(selectedItem.Location.ReadableAddress)),
                    null, this.BaseTextSource.GetText(locYesText), this.BaseTextSource.GetText(locNoText), this._viewModelLifeCycleCanellationTokenSource.Token))
                {
                    this.ItemSelected(selectedItem);
                }
            }
            catch (TaskCanceledException)
            {
                //user ignored the dialog
            }
        }

        private void ItemSelected(IPresentableRouteDetailItem selectedItem)
        {
            // Type checks run in order: a delivery address opens a stop screen, a start or end
            // location opens its own screen, and anything else is handled as an uncleansed stop.
            if (selectedItem is DeliveryAddress deliveryAdress)
            {
                this.SelectStop(deliveryAdress);
                return;
            }
            if (selectedItem is StartEndLocation startEndLocation)
            {
                this.SelectStartEndLocation(startEndLocation);
                return;
            }
            
            this.CleanseStop(selectedItem as IUncleansedStop);
        }

        private void SelectStop(DeliveryAddress address)
        {
            // When the profile supports grouped handling, the grouped stop screen opens. The
            // second argument is true when no address is claimed, the stop has the claimed stop's
            // sequence number, or it is already delivered; with stop 5 claimed, selecting an
            // undelivered stop 7 gives false.
            if (ProfileService.GroupedHandlingSupported)
            {
                this.ShowViewModel<GroupedStopViewModel, GroupedStopViewModelInitParams>(
                new GroupedStopViewModelInitParams(address.GroupIdentifier,
                this._currentAddress == null || address.SequenceNumber == this._currentAddress.SequenceNumber || address.Delivered, delivered: address.Delivered, vehicleType: this.Route.VehicleType));
            }
            else
            {
                // The single-stop screen also receives the route identity and end location, with 0
                // for missing coordinates.
                this.ShowViewModel<StopViewModel, StopViewModelInitParams>(
                    new StopViewModelInitParams(address.GroupIdentifier,
                        this._currentAddress == null || address.SequenceNumber == this._currentAddress.SequenceNumber || address.Delivered, this.Route.VehicleType, this._name, this._code, this.Route.RouteDescription, this._routeDateCode,
                        this.Route.EndLocation?.RawAddress, this.Route.EndLocation?.GeoLocation?.Latitude ?? 0,
                        this.Route.EndLocation?.GeoLocation?.Longitude ?? 0, address.Delivered));
            }
        }

        private void SelectStartEndLocation(StartEndLocation startEndLocation)
        {
                this.ShowViewModel<StartEndLocationViewModel, StartEndLocationViewModelInitParams>(
                    new StartEndLocationViewModelInitParams(startEndLocation.Type, this.RouteStops > 0, this.Route.VehicleType));

        }

        private void CleanseStop(IUncleansedStop stopToBeCleansed)
        {
            // Opens the stop editor for the uncleansed stop's parcel ID together with this route's
            // name, code and date code.
            this.ShowViewModel<AddOrEditStopInformationViewModel, AddOrEditStopInformationInitArguments>(
               new AddOrEditStopInformationInitArguments { StopID = stopToBeCleansed.ParcelId, RouteCode = this._code, RouteName = this._name, RouteDateCode = this._routeDateCode });
        }

        

        public virtual ICommand SwitchShowDoneItems
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Going through the ShowDoneItems setter refilters Locations and announces
                    // RouteItemList again.
                    this.ShowDoneItems = !this.ShowDoneItems;
                });
            }
        }

        public virtual ICommand SwitchShowMaps
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Toggles the map visibility flag held by the base class.
                    this.MapShouldBeVisible = !this.MapShouldBeVisible;
                });
            }
        }

        public virtual ICommand SwitchGoogleNavigationByDefault
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Toggles the base class's default-navigation setting.
                    this.GoogleNavigationByDefault = !this.GoogleNavigationByDefault;
                });
            }
        }

        public virtual ICommand AddNewAddress
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Opens the stop editor with an empty StopID and StartEndLocationType and no
                    // route identity.
                    this.ShowViewModel<AddOrEditStopInformationViewModel, AddOrEditStopInformationInitArguments>(
                        new AddOrEditStopInformationInitArguments { StopID = "", StartEndLocationType= "" });
                });
            }
        }

        public override ICommand NavigateToAddress
        {
            get
            {
               return new MvxAsyncCommand(async () =>
                    {
                        await this.RunWithGenericErrorHandeling(async () =>
                        {
                            // Navigates to the claimed address if there is one; otherwise it
                            // navigates to the route's end location only when no visible stops
                            // remain. If stops remain but none is claimed, nothing happens.
                            var markedAddress = await this.Service.GetClaimedAddres();

                            DeliveryAddress address = markedAddress;
                            if (address != null)
                            {
                                // The navigation call runs on a thread-pool thread through
                                // Task.Run.
                                await Task.Run(() =>
                                {
                                    this.NavigationService.NagivateToAddress(address, this.Route.VehicleType);
                                });
                            }
                            else if (!this.HasAvailableLocations)
                            {
                                var endLocation = this.Route.EndLocation;
                                if (endLocation != null)
                                {
                                    await Task.Run(() =>
                                    {
                                        this.NavigationService.NagivateToAddress(endLocation, this.Route.VehicleType);
                                    });
                                }
                            }
                        });
                    });
            }
        }

        public virtual ICommand ReleaseRoute
        {
            get
            {
                return new MvxAsyncCommand(async () =>
                    {
                        // Set for the whole release, including dialogs and queue sending, and
                        // reset in finally even when the release fails.
                        this.isReleasingRoute = true;
                        try
                        {
                            await this.CompleteOrFinishRoute();
                        }
                        finally
                        {
                            this.isReleasingRoute = false;
                        }
                    }, () => !this.isReleasingRoute);
            }
        }

        public virtual ICommand ReleaseRouteNoConfirm
        {
            get
            {
                // Skips the confirmation but still sends queued tasks before unclaiming; it does
                // not set isReleasingRoute.
                return new MvxAsyncCommand(() => this.CompleteOrFinishRoute(true));
            }
        }

        private async Task CompleteOrFinishRoute(bool skipConfirm = false)
        {
            // Answering No or cancelling the dialog, including through the lifecycle token, ends
            // the release with nothing changed.
            if (!skipConfirm)
            {
                try
                {
                    if (!await this.DialogService.ConfirmAsync(new ConfirmConfig
                    {
                        Title = this.BaseTextSource.GetText(locReleaseRouteTitle),
                        Message = this.BaseTextSource.GetText(locReleaseRouteMessage),
                        OkText = this.BaseTextSource.GetText(locYesText),
                        CancelText = this.BaseTextSource.GetText(locNoText)
                    }, this._viewModelLifeCycleCanellationTokenSource.Token))
                    {
                        return;
                    }
                }
                catch (TaskCanceledException)
                {
                    return;
                }
            }

            // Queued tasks for this route are sent before unclaiming; a false result stops the
            // release and the route stays claimed.
            if (!await this.QueueHelper.SendRemainingTasksForRoute(this._name, this._code, this._routeDateCode, this.DialogService))
            {
                return;
            }
            await this.TryReleaseRoute();
        }

        #endregion



        /// <summary>
        /// Leaving the screen cancels any queue sending still in progress before the base handling
        /// runs.
        /// </summary>
        public override void OnMadeInvisible()
        {
            //cancel queue if still busy
            this.QueueHelper.CancelSending();
            base.OnMadeInvisible();
        }

        protected async override void RouteCalculationCompleted(RecalculateMessage recalculateMessage)
        {

            // As an async void override, a finished recalculation reloads the route before the
            // base handler runs.
            await this.ReloadData();
            base.RouteCalculationCompleted(recalculateMessage);

        }
        public override void OnLocationMessage(LocationMessage locationMessage)
        {
            base.OnLocationMessage(locationMessage);
            // Only while the question is pending; CheckStartLocation checks the distance and the
            // open-dialog flag again on each update.
            if (this._askChangeStartLocation)
            {
                this.CheckStartLocation();
            }
        }

        private async Task TryReleaseRoute()
        {
            // A failure shows the release-failed text, and an invalid-operation error logs the
            // user out.
            var config = this.CreateErrorConfig(genericMessage: this.BaseTextSource.GetText(locCompleteReleaseRouteFailed), invalidOperationErrorMethod: () => LogOutUnauthorizedUserWithMessage());
            config.InvalidOperationErrorMethod = () => LogOutUnauthorizedUserWithMessage();

            await this.RunWithGenericErrorHandeling(async () =>
                {
                    // UnclaimRoute runs behind the busy indicator; a false result leaves the
                    // screen open.
                    if (!await RunWithBusyIndicator(() => this.RouteService.UnclaimRoute(this._name, this._code, this._routeDateCode), this.BaseTextSource.GetText(locCompleteReleaseRouteBusy)))
                    {
                        return;
                    }

                    // After a successful unclaim the view model is stopped and navigation goes
                    // back.
                    this.Stop();
                    this.ChangePresentation(new MvxGoBackPresentationHint());
                }, config);
        }
    }
}
