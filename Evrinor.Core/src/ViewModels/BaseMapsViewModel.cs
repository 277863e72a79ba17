using System.Windows.Input;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Localization;
using MvvmCross.Plugin.Messenger;
using Evrinor.Core.Converters;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using Evrinor.Core.Models.Mvx.Messages;

namespace Evrinor.Core.ViewModels
{
    /// <summary>
    /// Base of the screens with a map: the device position from the location service, the map
    /// and navigation preferences, the vehicle's marker and the route recalculation notices. The
    /// location and recalculation messages are received while the screen is visible.
    /// </summary>
    public abstract class BaseMapsViewModel : BaseAsyncViewModel
    {
        internal const string locRecalculationStarted = "RecalculationStarted";
        internal const string locRecalculationNeeded = "RecalculationNeeded";
        internal const string locRecalculationCompleted = "RecalculationCompleted";

        /// <summary>
        /// How long a recalculation notice other than the started one stays on screen.
        /// </summary>
        private const int RecalculationNoticeDurationInMillis = 3000;

        private MvxLanguageBinder _baseMapsTextSource;
        private ILocationService _locationService;
        private IRouteService _routeService;
        private MvxSubscriptionToken _locationToken;
        private MvxSubscriptionToken _recalculateToken;
        private GeoLocation _currentPosition;
        private byte[] _currentMarkerIcon;
        private VehicleType _vehicleType;
        private MapsViewState _mapsViewState;
        private string _recalculatingMessage;
        private bool _recalculationStarted;
        private System.DateTimeOffset? _lastCalculationTimeUtc;

        [MvxInject]
        public IAssetService AssetService { get; set; }

        public ILocationService LocationService => _locationService ?? (_locationService = Mvx.Resolve<ILocationService>());

        public IRouteService RouteService => _routeService ?? (_routeService = Mvx.Resolve<IRouteService>());

        /// <summary>
        /// The texts all map screens share.
        /// </summary>
        public IMvxLanguageBinder BaseMapsTextSource => _baseMapsTextSource ?? (_baseMapsTextSource = new MvxLanguageBinder("Evrinor", nameof(BaseMapsViewModel)));

        /// <summary>
        /// Starts navigation to the screen's address.
        /// </summary>
        public abstract ICommand NavigateToAddress { get; }

        public GeoLocation CurrentPosition
        {
            get => _currentPosition;
            set => RaiseAndSetIfChanged(ref _currentPosition, value);
        }

        /// <summary>
        /// The marker of the device position, the icon of the vehicle the route is driven with.
        /// </summary>
        public byte[] CurrentMarkerIcon
        {
            get => _currentMarkerIcon;
            set => RaiseAndSetIfChanged(ref _currentMarkerIcon, value);
        }

        public VehicleType VehicleType => _vehicleType;

        public MapsViewState MapsViewState
        {
            get => _mapsViewState;
            set => RaiseAndSetIfChanged(ref _mapsViewState, value);
        }

        /// <summary>
        /// Kept in the settings, so every map screen shows or hides the map alike.
        /// </summary>
        public bool MapShouldBeVisible
        {
            get => SettingsService.ShowMap;
            set
            {
                SettingsService.ShowMap = value;
                RaisePropertyChanged(() => MapShouldBeVisible);
            }
        }

        /// <summary>
        /// Kept in the settings, where the route navigation reads it.
        /// </summary>
        public bool GoogleNavigationByDefault
        {
            get => SettingsService.GoogleNavigationByDefault;
            set
            {
                SettingsService.GoogleNavigationByDefault = value;
                RaisePropertyChanged(() => GoogleNavigationByDefault);
            }
        }

        /// <summary>
        /// The notice about the route's recalculation; null when there is none to show.
        /// </summary>
        public string RecalculatingMessage
        {
            get => _recalculatingMessage;
            set => RaiseAndSetIfChanged(ref _recalculatingMessage, value);
        }

        /// <summary>
        /// How long the view shows the notice, in milliseconds; -1 while the recalculation runs,
        /// as the notice then stays until the next one replaces it.
        /// </summary>
        public int GetRecalculatingTime(string recalculatingMessage)
        {
            return recalculatingMessage == BaseMapsTextSource.GetText(locRecalculationStarted) ? -1 : RecalculationNoticeDurationInMillis;
        }

        /// <summary>
        /// Sets up the map for the vehicle the route is driven with.
        /// </summary>
        protected void SetVehicleType(VehicleType vehicleType)
        {
            _vehicleType = vehicleType;
            var iconName = new VehicleTypeToIconConverter().Convert(vehicleType, typeof(string), null, null);
            CurrentMarkerIcon = AssetService?.GetImageBytes($"{iconName}.png");
            RaisePropertyChanged(() => VehicleType);
        }

        public override void OnMadeVisible()
        {
            base.OnMadeVisible();

            CurrentPosition = LocationService.LastLocation ?? CurrentPosition;
            _locationToken = MessengerService.SubscribeOnMainThread<LocationMessage>(OnLocationMessage);
            _recalculateToken = MessengerService.SubscribeOnMainThread<RecalculateMessage>(OnRecalculateMessage);
            LocationService.Start();
        }

        public override void OnMadeInvisible()
        {
            _locationToken?.Dispose();
            _locationToken = null;
            _recalculateToken?.Dispose();
            _recalculateToken = null;
            base.OnMadeInvisible();
        }

        /// <summary>
        /// The route has ended for this device, so its position is no longer tracked.
        /// </summary>
        public override void Stop()
        {
            base.Stop();
            LocationService.Stop();
        }

        public virtual void OnLocationMessage(LocationMessage locationMessage)
        {
            CurrentPosition = locationMessage.ToGeoLocation();
        }

        /// <summary>
        /// Called once a recalculation has ended: after a started one, or when a calculation later
        /// than the last one seen is reported.
        /// </summary>
        protected virtual void RouteCalculationCompleted(RecalculateMessage recalculateMessage)
        {
            RecalculatingMessage = BaseMapsTextSource.GetText(locRecalculationCompleted);
        }

        private void OnRecalculateMessage(RecalculateMessage recalculateMessage)
        {
            switch (recalculateMessage.State)
            {
                case RecalculationState.Started:
                    _recalculationStarted = true;
                    RecalculatingMessage = BaseMapsTextSource.GetText(locRecalculationStarted);
                    break;
                case RecalculationState.NeedsRecalculation:
                    RecalculatingMessage = BaseMapsTextSource.GetText(locRecalculationNeeded);
                    break;
                case RecalculationState.Completed:
                    var time = recalculateMessage.LastCalculationTimeUtc;
                    var later = time.HasValue && _lastCalculationTimeUtc.HasValue && time > _lastCalculationTimeUtc;
                    if (time.HasValue && (!_lastCalculationTimeUtc.HasValue || time > _lastCalculationTimeUtc))
                    {
                        _lastCalculationTimeUtc = time;
                    }

                    if (_recalculationStarted || later)
                    {
                        _recalculationStarted = false;
                        RouteCalculationCompleted(recalculateMessage);
                    }
                    break;
                default:
                    RecalculatingMessage = null;
                    break;
            }
        }
    }

    /// <summary>
    /// Service is filled in by property injection after construction, so it is null inside the
    /// constructor.
    /// </summary>
    public abstract class BaseMapsViewModel<TEvrinorService> : BaseMapsViewModel
        where TEvrinorService : class, IEvrinorService
    {
        [MvxInject]
        public TEvrinorService Service { get; set; }
    }
}
