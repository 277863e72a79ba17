/*
 * Shows a route's summary before driving: vehicle image, route name, duration, stop and distance
 * figures, a map of the route points, and buttons to manage the route or start or continue it. The
 * view model comes from one of two sources. On a fresh start it comes from the navigation
 * arguments, and its Init stream may redirect to the stops and item-details screens. On recreation
 * it is rebuilt from JSON saved in the instance-state bundle, together with the texts last shown.
 * OnCreateView fills the views once from whichever source it used. After that, ProcessViews runs
 * on each activation to keep the views in step with view-model changes and to carry out navigation
 * and alert requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.CoordinatorLayout.Widget;
using AndroidX.Core.Content;
using AndroidX.Navigation;
using Courier.Converters.Interfaces;
using Courier.Droid.Services.Interfaces;
using Courier.Droid.Services.Navigation;
using Courier.Factory.Service.Interfaces;
using Courier.Models;
using Courier.Models.Navigation;
using Courier.Models.Navigation.Interfaces;
using Courier.Resources;
using Courier.Services.Map;
using Courier.Services.Map.Interfaces;
using Courier.Services.RouteServices.Interfaces;
using Courier.Storage.Interfaces;
using Courier.ViewModels;
using Courier.ViewModels.Initializers.Interfaces;
using Courier.ViewModels.Interfaces;
using Newtonsoft.Json;
using ReactiveUI;
using ReactiveUI.AndroidX;
using EvriNor.Mobile.Core.Extensions;
using EvriNor.Mobile.Core.Initializers.Interfaces;
using EvriNor.Mobile.Core.Models;
using EvriNor.Mobile.Core.Platforms.Android.Services.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using EvriNor.Mobile.Core.Views.Interfaces;
using Splat;

using DynamicData.Binding;

namespace Courier.Droid.Views
{
    /// <summary>
    /// Also listens for window insets on the root layout, so the system bars pad the content.
    /// </summary>
    public class RoutePreparationFragment :
        ReactiveFragment<RoutePreparationViewModel>,
        IPageView<RoutePreparationViewModel>,
        ILoggingView,
        View.IOnApplyWindowInsetsListener
    {
        /// <summary>
        /// Route names longer than this many characters get the medium text size; names of this
        /// length or shorter get the large one.
        /// </summary>
        private const int RouteNameThresholdLength = 16;

        /// <summary>
        /// Bundle keys written by OnSaveInstanceState and read back in OnCreateView; both sides
        /// must use the same key for a value to survive recreation.
        /// </summary>
        private const string RouteDescriptionKey = nameof(RouteDescriptionKey);
        private const string StopsParameterKey = "StopsParameter";
        private const string DistanceParameterKey = "DistanceParameter";
        private const string VehicleTypeKey = "VehicleType";
        private const string RouteNameKey = "RouteName";
        private const string DurationKey = "Duration";
        private const string ButtonTextKey = "ButtonText";

        /// <summary>
        /// The page initializer is invoked in the constructor, once per fragment instance;
        /// PublishLast shares that single run and replays only its last value to subscribers.
        /// </summary>
        private readonly IObservable<Unit> _creation;

        private readonly IVehicleImageService _vehicleImageService = Locator.Current.GetService<IVehicleImageService>();
        private readonly INativeAlertService _alertService = Locator.Current.GetService<INativeAlertService>();

        /// <summary>
        /// View properties assigned by WireUpControls in OnCreateView; they are null until it runs.
        /// </summary>
        private TextView RouteName { get; set; }
        private TextView Duration { get; set; }
        private TextView RouteManagementTitle { get; set; }
        private Button RouteManagementButton { get; set; }
        private Button StartDrivingButton { get; set; }
        private ProgressBar ProgressBar { get; set; }
        private ImageView VehicleImage { get; set; }
        private CoordinatorLayout PreparationRoot { get; set; }
        private ImageButton BackButton { get; set; }
        private FrameLayout PreparationMapContainer { get; set; }
        private RouteParameters PreparationRouteInfoLayout { get; set; }

        public ILoggingService LoggingService { get; set; }

        /// <summary>
        /// Holds the back-button and Init subscriptions made in OnCreateView. OnDestroyView
        /// disposes and nulls it, so a later OnCreateView starts a fresh set.
        /// </summary>
        private CompositeDisposable _viewCreationDisposables;
        /// <summary>
        /// Result of WhenActivated; disposing it in OnDestroyView stops ProcessViews from running
        /// again for this view.
        /// </summary>
        private IDisposable _activationSubscription;

        /// <summary>
        /// Hosts the map taken from the view model's map service and supplies the viewport and
        /// navigator that MapNavigate passes on.
        /// </summary>
        private MapControlLayout _mapControl;

        public RoutePreparationFragment()
        {
            _creation = Locator.Current.GetService<IPageViewInitializer>()
                .InitAsync(this)
                .PublishLast()
                .PermanentConnect();
        }

        /// <summary>
        /// Saved state kept from OnCreate until OnCreateView consumes and clears it. While it is
        /// still set, OnSaveInstanceState copies its entries forward, because the view model has
        /// not yet been rebuilt from it.
        /// </summary>
        private Bundle _restorationBundle;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // A null bundle means a fresh start, and the field is left as it was.
            if (savedInstanceState != null)
            {
                _restorationBundle = savedInstanceState;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View root = inflater.Inflate(Resource.Layout.fragment_route_preparation, container, false);

            // WireUpControls assigns the view properties from the inflated layout by matching
            // resource ids to property names, so every later line depends on it.
            this.WireUpControls(root);

            // The map control is created with Enabled set to false, and ClipToOutline makes the
            // container's outline clip the map's drawing.
            _mapControl = new MapControlLayout(Activity) { Enabled = false };
            PreparationMapContainer.AddView(_mapControl);
            PreparationMapContainer.ClipToOutline = true;

            PreparationRoot.SetOnApplyWindowInsetsListener(this);

            RouteManagementTitle.Text = AppResources.RoutePreparationManageRouteTitle;

            _viewCreationDisposables = new CompositeDisposable();

            // Activity can be null while the fragment is detached; such clicks are dropped instead
            // of calling OnBackPressed on null.
            BackButton.Events().Click
                .Select(_ => Activity)
                .Where(activity => activity != null)
                .Do(activity => activity.OnBackPressed())
                .Subscribe()
                .DisposeWith(_viewCreationDisposables);

            // Restoring: the view model is rebuilt from the saved JSON route description, and the
            // saved texts are put straight back. Init is not called on this path, so its redirect
            // to stops or item details does not run again.
            if (savedInstanceState != null)
            {
                RouteDescription routeDescription = DeserializeRouteDescription(
                    savedInstanceState.GetString(RouteDescriptionKey));

                ViewModel = new RoutePreparationViewModel(routeDescription);

                if (savedInstanceState.ContainsKey(VehicleTypeKey))
                {
                    // The vehicle type was saved as its int value. The key is absent when none was
                    // stored, and the image then stays as the layout left it.
                    VehicleType vehicleType = (VehicleType)savedInstanceState.GetInt(VehicleTypeKey);
                    VehicleImage.SetImageResource(_vehicleImageService.GetVehicleResourceId(vehicleType));
                }

                RouteName.Text = savedInstanceState.GetString(RouteNameKey);
                Duration.Text = savedInstanceState.GetString(DurationKey);
                // Stops fall back to "-" when nothing was saved; distance goes through
                // SetDistance, which applies its own fallback.
                PreparationRouteInfoLayout.StopsParameter.Value = savedInstanceState.GetString(StopsParameterKey) ?? "-";
                SetDistance(savedInstanceState.GetString(DistanceParameterKey));
                StartDrivingButton.Text = savedInstanceState.GetString(ButtonTextKey);

                // Clearing the bundle makes OnSaveInstanceState read the live view model and views
                // from now on.
                _restorationBundle = null;
            }
            else
            {
                // Fresh start: the route description comes from the navigation arguments.
                ViewModel = new RoutePreparationViewModel(Arguments.GetRoutePreparationArgs().RouteDescription);

                // Fills the views once from the new view model, so they show values before the
                // activation bindings run.
                if (ViewModel is { } viewModel)
                {
                    VehicleImage.SetImageResource(_vehicleImageService.GetVehicleResourceId(viewModel.VehicleType));
                    RouteName.Text = viewModel.RouteName;
                    Duration.Text = viewModel.Duration;
                    PreparationRouteInfoLayout.StopsParameter.Value = viewModel.TotalStops ?? "-";

                    SetDistance(viewModel.TotalDistanceKm);

                    StartDrivingButton.Text = viewModel.StartContinueDrivingButtonText;
                }

                // Init's results are handled on the main thread. A RouteItemDetailsArgs opens the
                // stops screen for the same route id and company id, then the item details. Other
                // argument types are ignored here.
                ViewModel.Init()
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Do(args =>
                    {
                        switch (args)
                        {
                            case RouteItemDetailsArgs routeItemDetailsArgs:
                            {
                                NavController navController = Navigation.FindNavController(this.View);

                                navController.NavigateToStops(new StopsArgs(routeItemDetailsArgs.RouteId, routeItemDetailsArgs.CompanyId));
                                navController.NavigateToRouteItemDetails(routeItemDetailsArgs);
                            }

                                break;
                        }
                    })
                    .Subscribe()
                    .DisposeWith(_viewCreationDisposables);
            }

            // A Completed status gives a gray background and a disabled button; every other known
            // status gives the blue background.
            StartDrivingButton.Background = GetStartDrivingButtonBackground(ViewModel.Status);
            StartDrivingButton.Enabled = ViewModel.Status != RouteStatus.Completed;

            // ProcessViews runs each time the fragment activates, with a disposable set that is
            // cleared on deactivation.
            _activationSubscription = this.WhenActivated(ProcessViews);

            return root;
        }

        /// <summary>
        /// NotStarted, Available and Driving share the blue drawable, and Completed gets the gray
        /// one. Any other value throws ArgumentOutOfRangeException, both here and in the Status
        /// binding in ProcessViews.
        /// </summary>
        private Drawable GetStartDrivingButtonBackground(RouteStatus status)
        {
            int resourceId = status switch
            {
                RouteStatus.NotStarted or RouteStatus.Available => Resource.Drawable.button_blue_background,
                RouteStatus.Driving => Resource.Drawable.button_blue_background,
                RouteStatus.Completed => Resource.Drawable.button_gray_background,
                _ => throw new ArgumentOutOfRangeException(nameof(status), status, null)
            };

            return Resources.GetDrawable(resourceId, Context.Theme);
        }

        /// <summary>
        /// While the restoration bundle is still set, each saved entry is copied across unchanged.
        /// Otherwise the route description is serialized to JSON and the texts are read from the
        /// view model and the info layout.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            if (_restorationBundle != null)
            {
                outState.PutString(RouteDescriptionKey, _restorationBundle.GetString(RouteDescriptionKey));

                if (_restorationBundle.ContainsKey(VehicleTypeKey))
                {
                    outState.PutInt(VehicleTypeKey, _restorationBundle.GetInt(VehicleTypeKey));
                }

                outState.PutString(RouteNameKey, _restorationBundle.GetString(RouteNameKey));
                outState.PutString(DurationKey, _restorationBundle.GetString(DurationKey));
                outState.PutString(StopsParameterKey, _restorationBundle.GetString(StopsParameterKey));
                outState.PutString(DistanceParameterKey, _restorationBundle.GetString(DistanceParameterKey));
                outState.PutString(ButtonTextKey, _restorationBundle.GetString(ButtonTextKey));
            }
            else
            {
                outState.PutString(RouteDescriptionKey, SerializeRouteDescription(ViewModel.RouteDescription));
                // Stops and distance come from the info layout rather than the view model, so any
                // "-" placeholder shown on screen is saved as is.
                outState.PutString(StopsParameterKey, PreparationRouteInfoLayout?.StopsParameter.Value);
                outState.PutString(DistanceParameterKey, PreparationRouteInfoLayout?.DistanceParameter.Value);
                // The vehicle type is stored as an int and skipped when the view model is null;
                // OnCreateView checks ContainsKey before reading it back.
                if (ViewModel?.VehicleType != null)
                {
                    outState.PutInt(VehicleTypeKey, (int)ViewModel.VehicleType);
                }

                outState.PutString(RouteNameKey, ViewModel?.RouteName);
                outState.PutString(DurationKey, ViewModel?.Duration);
                outState.PutString(ButtonTextKey, ViewModel?.StartContinueDrivingButtonText);
            }

            base.OnSaveInstanceState(outState);
        }

        /// <summary>
        /// Disposes the activation subscription first, then OnCreateView's subscriptions, and nulls
        /// both so a repeated call does nothing.
        /// </summary>
        public override void OnDestroyView()
        {
            _activationSubscription?.Dispose();
            _activationSubscription = null;
            _viewCreationDisposables?.Dispose();
            _viewCreationDisposables = null;
            base.OnDestroyView();
        }

        public WindowInsets OnApplyWindowInsets(View v, WindowInsets insets)
        {
            (int Top, int Bottom) = insets.GetSystemInsets();

            // Applies the top and bottom system insets as padding and keeps the root's own left
            // and right padding.
            PreparationRoot.SetPadding(PreparationRoot.PaddingLeft, Top, PreparationRoot.PaddingRight, Bottom);

            // WindowInsets.Consumed exists only from API 30 (R); earlier versions consume the
            // system-window insets on the passed object instead.
            return Build.VERSION.SdkInt >= BuildVersionCodes.R
                ? WindowInsets.Consumed
                : insets?.ConsumeSystemWindowInsets();
        }

        /// <summary>
        /// Shows the given distance, or for a blank value keeps the current non-blank text. For
        /// example, a null after "12.4" leaves "12.4", while a null over an empty field shows "-".
        /// </summary>
        private void SetDistance(string totalDistanceKm)
        {
            if (string.IsNullOrWhiteSpace(totalDistanceKm))
            {
                string prevValue = PreparationRouteInfoLayout.DistanceParameter.Value;
                PreparationRouteInfoLayout.DistanceParameter.Value = string.IsNullOrWhiteSpace(prevValue)
                    ? "-"
                    : prevValue;

                return;
            }

            PreparationRouteInfoLayout.DistanceParameter.Value = totalDistanceKm;
        }

        /// <summary>
        /// JSON round trip for the route description stored under RouteDescriptionKey, using
        /// Newtonsoft.Json defaults.
        /// </summary>
        private static string SerializeRouteDescription(RouteDescription routeDescription) =>
            JsonConvert.SerializeObject(routeDescription);

        private static RouteDescription DeserializeRouteDescription(string value) =>
            JsonConvert.DeserializeObject<RouteDescription>(value);

        /// <summary>
        /// Each WhenAnyValue stream emits the current value on subscription and then every change,
        /// and is observed on the main thread before it touches views. Every subscription here goes
        /// into the activation set.
        /// </summary>
        private void ProcessViews(CompositeDisposable disposables)
        {
            this.WhenAnyValue(x => x.ViewModel.VehicleType)
                .Select(vehicleType => _vehicleImageService.GetVehicleResourceId(vehicleType))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(resource => VehicleImage.SetImageResource(resource))
                .Subscribe()
                .DisposeWith(disposables);

            // When ShowActivity is false the progress bar is made Invisible, which still keeps its
            // layout space.
            this.WhenAnyValue(x => x.ViewModel.ShowActivity)
                .Select(showActivity => showActivity ? ViewStates.Visible : ViewStates.Invisible)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(visibility => ProgressBar.Visibility = visibility)
                .Subscribe()
                .DisposeWith(disposables);

            // Only map services with a non-null map pass. Each is attached to the map control, and
            // Switch drops the previous service's map-points subscription, so only the latest
            // service receives Navigate calls.
            this.WhenAnyValue(x => x.ViewModel.MapService)
                .Where(mapService => mapService?.Map is not null)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(mapService => _mapControl.Map = mapService.Map)
                .Select(MapNavigate)
                .Switch()
                .Subscribe()
                .DisposeWith(disposables);

            // Null button text is filtered out so the text set in OnCreateView stays until the
            // view model supplies one.
            this.WhenAnyValue(x => x.ViewModel.StartContinueDrivingButtonText)
                .Where(text => text is not null)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, x => x.StartDrivingButton.Text)
                .DisposeWith(disposables);

            this.WhenAnyValue(x => x.ViewModel.Status)
                .Select(GetStartDrivingButtonBackground)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, x => x.StartDrivingButton.Background)
                .DisposeWith(disposables);

            // Example: a 17-character name gets text_size_medium and a 16-character name gets
            // text_size_large_24. The dimensions are read in pixels, matching ComplexUnitType.Px.
            this.WhenAnyValue(x => x.ViewModel.RouteName)
                .Where(routeName => routeName is not null)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(routeName =>
                {
                    RouteName.SetTextSize(ComplexUnitType.Px, routeName.Length > RouteNameThresholdLength
                        ? Resources.GetDimension(Resource.Dimension.text_size_medium)
                        : Resources.GetDimension(Resource.Dimension.text_size_large_24));

                    RouteName.Text = routeName;
                })
                .Subscribe()
                .DisposeWith(disposables);

            // A null stop count leaves any existing text, such as a restored value, in place and
            // fills "-" only when the field holds null.
            this.WhenAnyValue(x => x.ViewModel.TotalStops)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(stopsProgress =>
                {
                    if (stopsProgress is null)
                    {
                        var stopsParameter = PreparationRouteInfoLayout.StopsParameter;

                        if (stopsParameter.Value is null)
                        {
                            stopsParameter.Value = "-";
                        }
                    }
                    else
                    {
                        PreparationRouteInfoLayout.StopsParameter.Value = stopsProgress;
                    }
                })
                .Subscribe()
                .DisposeWith(disposables);

            // Distance follows the same keep-previous rule through SetDistance.
            this.WhenAnyValue(x => x.ViewModel.TotalDistanceKm)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(SetDistance)
                .Subscribe()
                .DisposeWith(disposables);

            // Navigation requests from the view model: route preparation for the given args, or
            // item details. Other argument types are ignored.
            ViewModel.Navigate
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(args =>
                {
                    switch (args)
                    {
                        case RoutePreparationArgs routePreparationArgs:
                            Navigation
                                .FindNavController(this.View)
                                .NavigateToRoutePreparation(routePreparationArgs);

                            break;
                        case RouteItemDetailsArgs routeItemDetailsArgs:
                            Navigation
                                .FindNavController(this.View)
                                .NavigateToRouteItemDetails(routeItemDetailsArgs);

                            break;
                    }
                })
                .Subscribe()
                .DisposeWith(disposables);

            // Answers the view model's route-in-progress interaction with a native alert while the
            // fragment is active.
            RegisterRegularRouteBaseAlert(ViewModel.RouteInProgressInteraction)
                .DisposeWith(disposables);

            BindCommands(disposables);
        }

        /// <summary>
        /// For each non-null set of map points, calls Navigate on the given service with the
        /// control's viewport, its navigator and the points' coordinates. A null set produces no
        /// call.
        /// </summary>
        private IObservable<List<Point>> MapNavigate(IMapService mapService) =>
            this.WhenAnyValue(x => x.ViewModel.MapPoints)
                .Where(mapPoints => mapPoints is not null)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(mapPoints => mapService.Navigate(_mapControl.Viewport, _mapControl.Navigator,
                    mapPoints.Select(point => point.Coordinates)));

        /// <summary>
        /// Button clicks execute the bound commands. WhenAnyObservable subscribes to each command's
        /// results and resubscribes if the view model's command instance changes.
        /// </summary>
        private void BindCommands(CompositeDisposable disposables)
        {
            this.OneWayBind(ViewModel, x => x.Duration, x => x.Duration.Text)
                .DisposeWith(disposables);

            this.BindCommand(ViewModel, x => x.OpenRouteManagementCommand, x => x.RouteManagementButton)
                .DisposeWith(disposables);

            this.BindCommand(ViewModel, x => x.StartContinueDrivingCommand, x => x.StartDrivingButton)
                .DisposeWith(disposables);

            // Where each command leads: the stops, or the route details or the start survey.
            this.WhenAnyObservable(x => x.ViewModel.OpenRouteManagementCommand)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(OpenStops)
                .DisposeWith(disposables);

            this.WhenAnyObservable(x => x.ViewModel.StartContinueDrivingCommand)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(OpenDrivingTarget)
                .DisposeWith(disposables);
        }

        /// <summary>
        /// Opens the stops screen with the args emitted by OpenRouteManagementCommand.
        /// </summary>
        private void OpenStops(StopsArgs stopsArgs)
        {
            Navigation.FindNavController(this.View).NavigateToStops(stopsArgs);
        }

        /// <summary>
        /// Arguments of any type other than the two handled below do nothing.
        /// </summary>
        private void OpenDrivingTarget(INavigationArgs args)
        {
            switch (args)
            {
                case RouteItemDetailsArgs routeItemDetailsArgs:
                    Navigation
                        .FindNavController(this.View)
                        .NavigateToRouteItemDetails(routeItemDetailsArgs);

                    break;
                case SurveyArgs surveyArgs:
                    Navigation
                        .FindNavController(this.View)
                        .NavigateToSurvey(surveyArgs);

                    break;
            }
        }

        /// <summary>
        /// Shows the alert on the current Activity. The first callback answers the interaction with
        /// Open, and the other two answer it with Cancel.
        /// </summary>
        private IDisposable RegisterRegularRouteBaseAlert(Interaction<Alert, RouteInProgressAction> interaction) =>
            _alertService.RegisterAlert(
                interaction,
                () => RouteInProgressAction.Open,
                () => RouteInProgressAction.Cancel,
                () => RouteInProgressAction.Cancel,
                Activity);
    }
}
