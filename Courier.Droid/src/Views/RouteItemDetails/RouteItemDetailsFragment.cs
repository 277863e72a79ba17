/*
 * Shows one route item (a stop or a pause) with a map, a side menu, a synchronisation popup and a
 * not-driving popup, and moves to the arrival, survey, synchronisation or next-item screens when
 * the view model asks. The constructor starts page initialisation once. OnCreateView then inflates
 * and wires the controls and builds the view model, either from saved state or from navigation
 * arguments; in the second case it runs Init and may forward straight to an arrival screen. Each
 * activation listens for navigation and, once initialisation has finished, binds view model state
 * and commands. The current details view is always child 0 of RouteItemDetailsFrame, and saving,
 * restoring and disposal all find it there by type.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.View;
using AndroidX.Navigation.Fragment;
using AndroidX.Transition;
using Courier.Droid.Services;
using Courier.Droid.Services.Interfaces;
using Courier.Droid.Services.Navigation;
using Courier.Models;
using Courier.Models.Navigation;
using Courier.Models.Navigation.Interfaces;
using Courier.Services.Location.Interfaces;
using Courier.Storage.Interfaces;
using Courier.ViewModels;
using Courier.ViewModels.Initializers.Interfaces;
using Courier.ViewModels.Interfaces;
using Courier.ViewModels.RouteItemDetails;
using Courier.ViewModels.RouteItemDetails.Interfaces;
using ReactiveUI;
using ReactiveUI.AndroidX;
using EvriNor.Mobile.Core.Extensions;
using EvriNor.Mobile.Core.Initializers.Interfaces;
using EvriNor.Mobile.Core.Models;
using EvriNor.Mobile.Core.Platforms.Android.Services.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using EvriNor.Mobile.Core.Views.Interfaces;
using Splat;
using App = Courier.Resources.AppResources;

namespace Courier.Droid.Views.RouteItemDetails
{
    public partial class RouteItemDetailsFragment: ReactiveFragment<RouteItemDetailsViewModel>, 
                                           IPageView<RouteItemDetailsViewModel>,
                                           ILoggingView,
                                           IActivatableView,
                                           View.IOnApplyWindowInsetsListener
    {
        /// <summary>
        /// Bundle keys for saved state. nameof makes each key's value its own identifier text. The
        /// three ID keys hold the strings passed to the RouteItemDetailsViewModel constructor when
        /// the view is rebuilt.
        /// </summary>
        private const string RouteIdKey = nameof(RouteIdKey);
        private const string CompanyIdKey = nameof(CompanyIdKey);
        private const string StopIdKey = nameof(StopIdKey);
        /// <summary>
        /// Under RouteItemParametersKey the bundle stores which details view was showing, as one of
        /// the two marker strings StopDetailsParameters or PauseParameters; OnCreateView switches
        /// on that marker to rebuild the matching view.
        /// </summary>
        private const string RouteItemParametersKey = "RouteItemParameters";
        private const string StopDetailsParameters = nameof(StopDetailsParameters);
        private const string PauseParameters = nameof(PauseParameters);

        /// <summary>
        /// Transition name set on RouteDetailsRoot, so the root can act as the shared element when
        /// navigating to an arrival screen.
        /// </summary>
        private const string RootTransitionName = "RouteDetailsRoot";
        private readonly IMenuService _menuService = Locator.Current.GetService<IMenuService>();
        private readonly INativeAlertService _alertService = Locator.Current.GetService<INativeAlertService>();
        private readonly ILocationProcessor _locationProcessor = Locator.Current.GetService<ILocationProcessor>();
        private readonly INativeLocationManager _nativeLocationManager = Locator.Current.GetService<INativeLocationManager>();

        /// <summary>
        /// Initialisation result, made once in the constructor. PublishLast makes every later
        /// subscriber, such as each new activation, receive the same final value once
        /// initialisation has completed.
        /// </summary>
        private readonly IObservable<Unit> _creation;
        /// <summary>
        /// Handle returned by WhenActivated. OnDestroyView disposes it so activation bindings made
        /// for one view do not carry over to the next.
        /// </summary>
        private IDisposable _activationSubscription;
        /// <summary>
        /// Set in OnCreate when the fragment is recreated and cleared at the end of OnCreateView's
        /// restore branch. While it is set, OnSaveInstanceState copies the IDs and marker from it
        /// rather than from ViewModel.
        /// </summary>
        private Bundle _restorationBundle;

        private float _cornerRadiusMediumDp;
        /// <summary>
        /// Holds subscriptions that belong to one created view. It is made in OnCreateView and
        /// disposed and set to null in OnDestroyView.
        /// </summary>
        private CompositeDisposable _viewCreationDisposables;
        
        private MapControlLayout _mapControl;
        
        public ILoggingService LoggingService { get; set; }
        
        public RouteItemDetailsFragment()
        {
            // The initialiser runs on the task pool scheduler, so view construction does not wait
            // for it; the activation code picks up its result through _creation.
            _creation = Locator.Current.GetService<IPageViewInitializer>()
                               .InitAsync<RouteItemDetailsViewModel>(viewFor: this, scheduler: RxApp.TaskpoolScheduler)
                               .PublishLast()
                               .PermanentConnect();
        }

        /// <summary>
        /// Keeps a non-null saved state so that a save arriving before the view rebuilds its view
        /// model can still write the same IDs back out.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
            if (savedInstanceState is { })
            {
                _restorationBundle = savedInstanceState;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment framework attaches the returned view to
            // the container itself.
            var view = inflater.Inflate(Resource.Layout.route_item_details_layout, container, false);
            // With ExplicitOptIn, only the properties marked [WireUpResource] are filled, matched
            // by name to layout IDs. Every control used below depends on this call having run
            // first.
            this.WireUpControls(view, ReactiveUI.ControlFetcherMixin.ResolveStrategy.ExplicitOptIn);
            
            ViewCompat.SetTransitionName(RouteDetailsRoot, RootTransitionName);

            // Converts the dimension from pixels to dp by dividing by the density; for example, 24
            // px at density 3.0 gives 8. The value is passed to every MapService.Navigate call.
            _cornerRadiusMediumDp = Context.Resources.GetDimension(Resource.Dimension.corner_radius_medium) / Resources.DisplayMetrics.Density;
            
            // The fragment handles insets for the root itself; see OnApplyWindowInsets.
            RouteDetailsRoot.SetOnApplyWindowInsetsListener(this);
            
            RouteDetailsCompletionText.Text = Courier.Resources.AppResources.AvailableRouteStatusCompleted;
            
            SynchronizationPopupTitle.Text = Courier.Resources.AppResources.SyncWarningTitle;
            SynchronizationPopupMessage.Text = Courier.Resources.AppResources.SyncMessageText;
            SynchronizationPopupButton.Text = Courier.Resources.AppResources.SyncButtonText;
            // The popup's dismiss callback goes through DismissPopup, which does nothing while
            // ViewModel is null.
            NotDrivingPopup.OnDismiss = DismissPopup;

            // Created before the first subscription below that adds to it.
            _viewCreationDisposables = new CompositeDisposable();

            // Content inset for bottom list elements
            SynchronizationPopup.LaidOut
                                .CombineLatest(RouteDetailsTopContainer.LaidOut)
                                .Do(
                                    _ =>
                                    {
                                        // We need to add the height of the notification popup because it is "dynamic" in height. In design it’s fixed so we have a fixed inset
                                        RouteItemDetailsFrame.TopMargin = SynchronizationPopup.Height + RouteDetailsTopContainer.Height;
                                        // CombineLatest waits until both views have laid out once,
                                        // then runs again whenever either lays out. For example, a
                                        // 120 px popup over a 200 px top container gives a 320 px
                                        // top margin. RequestLayout is needed for the changed
                                        // margin to take effect.
                                        RouteItemDetailsFrame.RequestLayout();
                                    }
                                )
                                .Subscribe()
                                .DisposeWith(_viewCreationDisposables);

            // Must subscribe before the fragment runs ReactiveUI.ReactiveFragment.UpdateViewModel
            // If ViewModel initialized later than RouteItemDetailsFragment , ViewModel.Navigate subscription will happen later than RouteItemDetailsViewModel executed the Navigate command
            // And subscription can lost command event
            if (savedInstanceState is { })
            {
                // Restore path: the IDs come from the bundle. GetString gives null for a missing
                // key, so the view model is built with null IDs in that case.
                ViewModel = new RouteItemDetailsViewModel(routeId: savedInstanceState.GetString(RouteIdKey),
                                                          companyId: savedInstanceState.GetString(CompanyIdKey),
                                                          stopId: savedInstanceState.GetString(StopIdKey));
                    
                // Only the two known markers rebuild a details view. With no marker, or any other
                // value, the frame stays empty and the activity indicator stays as laid out.
                switch (savedInstanceState.GetString(RouteItemParametersKey))
                {
                    case StopDetailsParameters:
                        // Passing null creates an empty StopDetailsView at index 0, after removing
                        // any pause view, so that Restore has a target. Its view model is attached
                        // later, in OnRouteItemParametersLoaded.
                        SetStopDetails(null);
                        GetStopDetails().Restore(savedInstanceState, ViewModel.IsForDriving);
                        
                        StopDetailsActivityIndicator.Visibility = ViewStates.Gone;
                        break;
                    case PauseParameters:
                        // Same as the stop case: an empty PauseDetailsView is created first so
                        // that its saved state can be restored into it.
                        SetPauseDetails(null);
                        GetPauseDetails().Restore(savedInstanceState);
                        StopDetailsActivityIndicator.Visibility = ViewStates.Gone;
                        break;
                }
                
                GetStopDetails()?.Restore(savedInstanceState, ViewModel.IsForDriving);
                
                // Cleared so that later saves take their values from ViewModel and the current
                // details view.
                _restorationBundle = null;
            }
            else
            {
                // Fresh start: the IDs come from the navigation arguments. Only this branch runs
                // Init.
                var args = Arguments.GetRouteItemDetailsArgs();
                ViewModel = new RouteItemDetailsViewModel(routeId: args.RouteId,
                                                          companyId: args.CompanyId,
                                                          stopId: args.StopId);
                
                ViewModel
                    .Init()
                    .Do(
                        viewModels =>
                        {
                            // Only Item2 of Init's result is examined. An ArrivalViewModel
                            // forwards to arrival with grouped false and the shared element name
                            // "ArrivalRoot". A GroupArrivalViewModel uses grouped true and
                            // "GroupArrivalRoot". Any other value leaves the user on this screen.
                            switch (viewModels.Item2)
                            {
                                case ArrivalViewModel arrivalViewModel:
                                    FindNavController().NavigateToArrival(new ArrivalArgs(arrivalViewModel.RouteId,
                                                                                          arrivalViewModel.CompanyId,
                                                                                          arrivalViewModel.StopId,
                                                                                          arrivalViewModel.IsForDriving,
                                                                                          grouped: false),
                                                                          new FragmentNavigator.Extras.Builder().AddSharedElement(RouteDetailsRoot, "ArrivalRoot").Build());
                                    break;
                                case GroupArrivalViewModel groupArrivalViewModel:
                                    FindNavController().NavigateToArrival(arrivalArgs: new ArrivalArgs(groupArrivalViewModel.RouteId,
                                                                                                groupArrivalViewModel.CompanyId,
                                                                                                groupArrivalViewModel.StopId,
                                                                                                groupArrivalViewModel.IsForDriving,
                                                                                                grouped: true),
                                                                          new FragmentNavigator.Extras.Builder().AddSharedElement(RouteDetailsRoot, "GroupArrivalRoot").Build());
                                    break;
                            }
                        }
                    )
                    .Subscribe();
            }
            
            // Driving mode gets the menu icon and the side menu; otherwise the button shows a back
            // icon and acts as back.
            HasBackButton = !ViewModel.IsForDriving;
            
            _mapControl              = new MapControlLayout(Activity);
            _mapControl.Map                 =   ViewModel.MapService.Map;
            // Starts at the second entry of the map's resolution list. First throws if the list
            // has fewer than two entries.
            _mapControl.Navigator.ZoomTo(_mapControl.Map.Resolutions.Skip(1).First());
            MapContainer.AddView(_mapControl);

            var imageResource = HasBackButton ? global::Courier.Droid.Resource.Drawable.ic_action_back : global::Courier.Droid.Resource.Drawable.ic_action_menu;
            RouteDetailsMenuButton.SetImageDrawable(Resources.GetDrawable(imageResource, Context.Theme));

            if (HasBackButton)
            {
                // The back button defers to the activity's own back handling.
                RouteDetailsMenuButton.Events()
                                      .Click
                                      .Do(_ => Activity.OnBackPressed())
                                      .Subscribe()
                                      .DisposeWith(_viewCreationDisposables);
            }
            else
            {
                // In driving mode the button opens the side menu over the overlay; tapping the
                // overlay closes it again.
                RouteDetailsMenuButton.Events()
                                      .Click
                                      .Do(
                                          _ => _menuService.OpenMenu(RouteDetailsMenuLayout, RouteDetailsOverlay, RouteDetailsRoot))
                                      .Subscribe()
                                      .DisposeWith(_viewCreationDisposables);
            }
                
            RouteDetailsOverlay.Events()
                               .Click
                               .Do(_ => _menuService.CloseMenu(RouteDetailsMenuLayout, RouteDetailsOverlay, RouteDetailsRoot))
                               .Subscribe()
                               .DisposeWith(_viewCreationDisposables);
            
            // Registered once per created view, outside activation. Confirmation and
            // StopDrivingConfirmation are registered per activation in InitializeBindings.
            _alertService.RegisterAlert(ViewModel.ErrorConfirmation, Context);
            
            // Always handle returning back
            ViewModel.Navigate
                     .Do(
                         args =>
                         {
                             // NavigateBack is handled here, outside WhenActivated, so it is acted
                             // on whether or not the fragment is active. RouteItemDetailsArgs is
                             // handled only while the fragment is active.
                             if (args is NavigateBack)
                             {
                                 FindNavController().NavigateUp();
                             }
                         }
                     )
                     .Subscribe()
                     .DisposeWith(_viewCreationDisposables);
            
            // The callback runs on each activation. Everything added to disposables is disposed
            // when the fragment deactivates.
            _activationSubscription = this.WhenActivated(
                disposables =>
                {
                    // Moves to the main thread before navigating to another route item.
                    ViewModel.Navigate
                             .ObserveOn(RxApp.MainThreadScheduler)
                             .Do(
                                 args =>
                                 {
                                     if (args is RouteItemDetailsArgs routeItemDetailsArgs)
                                     {
                                         FindNavController().NavigateToRouteItemDetails(routeItemDetailsArgs);
                                     }
                                 }
                             )
                             .Subscribe()
                             .DisposeWith(disposables);
                    
                    // Waits for _creation to emit, then runs InitializeBindings on the task pool
                    // and switches to the main thread. There it subscribes to the outputs of
                    // ArrivalCommand, CompleteStopCommand with ChangeSurveyCommand, and
                    // SyncCommand, and binds SyncCommand to the synchronisation button and
                    // OpenPreparation to the not-driving popup's button. Because _creation replays
                    // its last value, a later activation runs this chain as soon as it subscribes.
                    _creation
                        .ObserveOn(RxApp.TaskpoolScheduler)
                        .Do(_ => InitializeBindings(disposables))
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .Do(
                            _ => ViewModel.ArrivalCommand
                                          .Do(
                                              args =>
                                              {
                                                  // Values of any other type that ArrivalCommand emits
                                                  // are ignored.
                                                  if (args is ArrivalArgs arrivalArgs)
                                                  {
                                                      // The shared element name depends on Grouped,
                                                      // matching the names used in the Init redirect
                                                      // above.
                                                      var extras = new FragmentNavigator.Extras.Builder().AddSharedElement(RouteDetailsRoot, arrivalArgs.Grouped ? "GroupArrivalRoot" : "ArrivalRoot").Build();
                                                      
                                                      FindNavController().NavigateToArrival(arrivalArgs, extras);
                                                  }
                                              }
                                          )
                                          .Subscribe()
                                          .DisposeWith(disposables)
                        )
                        .Do(
                            _ => this.WhenAnyObservable(x => x.ViewModel.CompleteStopCommand, x => x.ViewModel.ChangeSurveyCommand)
                                          .Do(
                                              args =>
                                              {
                                                  // Survey arguments open the survey screen;
                                                  // RouteItemDetailsArgs open another instance of this
                                                  // screen for the next item.
                                                  if (args is SurveyArgs surveyArgs)
                                                  {
                                                      FindNavController().NavigateToSurvey(surveyArgs);
                                                  }
                                                  else if (args is RouteItemDetailsArgs routeItemDetailsArgs)
                                                  {
                                                      FindNavController().NavigateToRouteItemDetails(routeItemDetailsArgs);
                                                  }
                                              }
                                          )
                                          .Subscribe()
                                          .DisposeWith(disposables)
                        )
                        .Do(
                            _ => this.WhenAnyObservable(x => x.ViewModel.SyncCommand)
                                     .Do(args => FindNavController().NavigateToSynchronization(args))
                                     .Subscribe()
                                     .DisposeWith(disposables)
                        )
                        .Do(
                            _ => this.BindCommand<RouteItemDetailsFragment, RouteItemDetailsViewModel, ReactiveCommand<Unit, SynchronisationArgs>, Button>(
                                                             viewModel:   ViewModel,
                                                             propertyName:  vm => vm.SyncCommand,
                                                             controlName: v => v.SynchronizationPopupButton
                                                         )
                                                         .DisposeWith(disposables)
                        )
                        .Do(
                            _ => this.BindCommand<RouteItemDetailsFragment, RouteItemDetailsViewModel, ReactiveCommand<Unit, INavigationArgs>, Button>(
                                                             viewModel:   ViewModel,
                                                             propertyName:  vm => vm.OpenPreparation,
                                                             controlName: v => v.NotDrivingPopup.Button
                                                         )
                                                         .DisposeWith(disposables)
                        )
                        .Subscribe()
                        .DisposeWith(disposables);
                }
            );
            
            return view;
        }

        public override void OnDestroyView()
        {
            // Activation bindings are released first, then the subscriptions made for this view.
            // The details views are found through RouteItemDetailsFrame, so they are disposed
            // before the base call; the Get methods return null if the frame is not set.
            _activationSubscription?.Dispose();
            _activationSubscription = null;
            
            _viewCreationDisposables?.Dispose();
            _viewCreationDisposables = null;
            
            RouteDetailsMenuLayout?.Dispose();
            GetStopDetails()?.Dispose();
            GetPauseDetails()?.Dispose();
            
            base.OnDestroyView();
        }

        /// <summary>
        /// Bottom system inset pads the root and top inset pads the header. The same insets are
        /// passed to the menu so it can apply them too, and they are returned unconsumed.
        /// </summary>
        public WindowInsets OnApplyWindowInsets(View v, WindowInsets insets)
        {
            var (topPadding, bottomPadding) = insets.GetSystemInsets();
            
            RouteDetailsRoot.SetBottomPadding(bottomPadding);
            HeaderContainer.SetTopPadding(topPadding);
            
            RouteDetailsMenuLayout.DispatchApplyWindowInsets(insets);
            
            return insets;
        }
        
        /// <summary>
        /// When _restorationBundle is set, the four strings are copied from it unchanged. Otherwise
        /// they come from ViewModel, with the marker chosen by the type of child 0. If neither is
        /// available, no IDs are written.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            
            if (_restorationBundle is { })
            {
                outState.PutString(RouteItemParametersKey, _restorationBundle.GetString(RouteItemParametersKey));
                outState.PutString(RouteIdKey, _restorationBundle.GetString(RouteIdKey));
                outState.PutString(CompanyIdKey, _restorationBundle.GetString(CompanyIdKey));
                outState.PutString(StopIdKey, _restorationBundle.GetString(StopIdKey));
            }
            else if (ViewModel is { })
            {
                // With no details view present, no marker is written, and the restore switch then
                // matches no case.
                if (GetStopDetails() is { })
                {
                    outState.PutString(RouteItemParametersKey, StopDetailsParameters);
                } 
                else if (GetPauseDetails() is { })
                {
                    outState.PutString(RouteItemParametersKey, PauseParameters);
                }

                outState.PutString(RouteIdKey, ViewModel.RouteId);
                outState.PutString(CompanyIdKey, ViewModel.CompanyId);
                outState.PutString(StopIdKey, ViewModel.StopId);
            }
            
            // Each details view saves its own state after the IDs. Only the one present at index 0
            // runs, and it receives the restoration bundle if there is one.
            GetStopDetails()?.Save(outState, _restorationBundle);
            GetPauseDetails()?.Save(outState, _restorationBundle);
        }
        
        #region Private methods
        
        /// <summary>
        /// Looks up the controller from this fragment's View, so it is only usable while the view
        /// exists.
        /// </summary>
        private AndroidX.Navigation.NavController FindNavController()
        {
            return AndroidX.Navigation.Navigation.FindNavController(View);
        }
        
        /// <summary>
        /// Only StopDetailsViewModel and PauseDetailsViewModel produce a view; any other item type
        /// leaves the frame as it is.
        /// </summary>
        private void SetDetails(IRouteItemViewModel detailsViewModel)
        {
            switch (detailsViewModel)
            {
                case StopDetailsViewModel stopDetailsViewModel:
                    SetStopDetails(stopDetailsViewModel);
                    break;
                
                case PauseDetailsViewModel pauseDetailsViewModel:
                    SetPauseDetails(pauseDetailsViewModel);
                    break;
            }
        }

        /// <summary>
        /// The frame holds at most one details view, at index 0. Any pause view is removed and
        /// disposed first. An existing stop view is reused and only its ViewModel is replaced. A
        /// null view model is allowed, which the restore path relies on.
        /// </summary>
        private void SetStopDetails(StopDetailsViewModel stopDetailsViewModel)
        {
            var  pauseDetailsView   = GetPauseDetails();
            if (pauseDetailsView is { })
            {
                RouteItemDetailsFrame.RemoveView(pauseDetailsView);
                pauseDetailsView.Dispose();
            }
            
            var stopDetailsView = GetStopDetails();
            if (stopDetailsView is null)
            {
                stopDetailsView = new StopDetailsView(Context);
                // Index 0 matters because GetStopDetails and GetPauseDetails only look at the
                // first child.
                RouteItemDetailsFrame.AddView(stopDetailsView, index: 0);
            }
            
            stopDetailsView.ViewModel = stopDetailsViewModel;
        }

        /// <summary>
        /// Mirror image of SetStopDetails: any stop view is removed and disposed, and a pause view
        /// is reused or created at index 0.
        /// </summary>
        private void SetPauseDetails(PauseDetailsViewModel pauseDetailsViewModel)
        {
            var  stopDetailsView  = GetStopDetails();
            if (stopDetailsView is { })
            {
                RouteItemDetailsFrame.RemoveView(stopDetailsView);
                stopDetailsView.Dispose();
            }
            
            var pauseDetailsView = GetPauseDetails();
            if (pauseDetailsView is null)
            {
                pauseDetailsView = new PauseDetailsView(Context);
                RouteItemDetailsFrame.AddView(pauseDetailsView, index: 0);
            }
            
            pauseDetailsView.ViewModel = pauseDetailsViewModel;
        }

        /// <summary>
        /// Returns null when the frame is not set, when it has no children, or when child 0 is a
        /// different type.
        /// </summary>
        private StopDetailsView GetStopDetails()
        {
            return RouteItemDetailsFrame?.GetChildAt(0) as StopDetailsView;
        }
        
        private PauseDetailsView GetPauseDetails()
        {
            return RouteItemDetailsFrame?.GetChildAt(0) as PauseDetailsView;
        }
        
        #endregion
        
        #region Controls
        
        /// <summary>
        /// Filled by WireUpControls in OnCreateView; each property name must match an ID in
        /// route_item_details_layout.
        /// </summary>
        [WireUpResource]
        private RouteItemDetailsFrame RouteItemDetailsFrame { get; set; }

        [WireUpResource]
        private ProgressBar StopDetailsActivityIndicator { get; set; }

        [WireUpResource]
        private FrameLayout MapContainer { get; set; }

        [WireUpResource]
        private ImageButton RouteDetailsMenuButton { get; set; }

        [WireUpResource]
        private ConstraintLayout RouteDetailsRoot { get; set; }

        [WireUpResource]
        private View RouteDetailsOverlay { get; set; }

        [WireUpResource]
        private Menu RouteDetailsMenuLayout { get; set; }
        
        [WireUpResource]
        private ConstraintLayout RouteDetailsCompletionLabel { get; set; }
        
        [WireUpResource]
        private TextView RouteDetailsCompletionText { get; set; }
        
        [WireUpResource]
        private NotifyingFrameLayout SynchronizationPopup { get; set; }
        
        [WireUpResource]
        private TextView SynchronizationPopupTitle { get; set; }
        
        [WireUpResource]
        private TextView SynchronizationPopupMessage { get; set; }
        
        [WireUpResource]
        private Button SynchronizationPopupButton { get; set; }
        
        [WireUpResource]
        private NotifyingConstraintLayout RouteDetailsTopContainer { get; set; }
        
        [WireUpResource]
        private ConstraintLayout HeaderContainer { get; set; }

        [WireUpResource]
        private NotDrivingPopup NotDrivingPopup { get; set; }
        
        /// <summary>
        /// Set in OnCreateView to the negation of ViewModel.IsForDriving; it chooses both the icon
        /// and the click action of the menu button.
        /// </summary>
        private bool HasBackButton { get; set; }

        #endregion

        #region Bindings

        /// <summary>
        /// Binds the view model's state to the screen: details once the parameters are loaded, the
        /// completion label, the menu, the map position, the alerts, the synchronisation popup and
        /// the not-driving popup.
        /// </summary>
        private void InitializeBindings(CompositeDisposable disposables)
        {
            // Take(1) means only the first non-null Parameters value sets up the details. Later
            // Parameters changes are ignored; RouteItemViewModel changes are followed instead.
            this.WhenAnyValue(x => x.ViewModel.Parameters)
                .Where(parameters => parameters != null)
                .Take(1)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(parameters => OnRouteItemParametersLoaded(parameters, disposables))
                .DisposeWith(disposables);

            this.WhenAnyValue(x => x.ViewModel.Completed)
                .Select(completed => completed ? ViewStates.Visible : ViewStates.Gone)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(OnCompletedChanged)
                .DisposeWith(disposables);

            this.WhenAnyValue(x => x.ViewModel.MenuViewModel)
                .Where(menuViewModel => menuViewModel != null)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(OnMenuViewModelChanged)
                .DisposeWith(disposables);

            // StartWith(null) lets the map move to the item's coordinates before the first device
            // location arrives. CombineLatest then re-emits whenever either value changes.
            this.WhenAnyValue(x => x.ViewModel.Coordinates)
                .CombineLatest(_locationProcessor.Locations.StartWith((DeviceLocation) null), (coordinates, deviceLocation) => (coordinates, deviceLocation))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(OnCoordinatesAndDeviceLocationChanged)
                .DisposeWith(disposables);

            // Registered for each activation; the returned handles go into the activation
            // disposables.
            RegisterAlert(ViewModel.Confirmation).DisposeWith(disposables);
            DisplayNotDrivingAlert(ViewModel.StopDrivingConfirmation).DisposeWith(disposables);

            // The synchronisation popup is visible only while Synchronizing is true. Its height
            // change feeds the top-margin subscription in OnCreateView.
            this.WhenAnyValue(x => x.ViewModel.Synchronizing)
                .Select(synchronizing => synchronizing ? ViewStates.Visible : ViewStates.Gone)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(OnSynchronizingChanged)
                .DisposeWith(disposables);

            this.WhenAnyValue(x => x.ViewModel.ShowNotDriving)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(OnShowNotDrivingPopupChanged)
                .DisposeWith(disposables);
        }

        private void OnRouteItemParametersLoaded(RouteItemParameters parameters, CompositeDisposable disposables)
        {
            // Applies the details view model that is present when parameters first load, then
            // hides the activity indicator in every case.
            if (ViewModel.RouteItemViewModel is { } routeItemViewModel)
            {
                SetDetails(routeItemViewModel);
            }
            
            StopDetailsActivityIndicator.Visibility = ViewStates.Gone;
            
            // Skip(1) drops WhenAnyValue's first emission, which is the current value already
            // applied above. Later null values keep the current view.
            this.WhenAnyValue(x => x.ViewModel.RouteItemViewModel)
                .Skip(count: 1)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(
                    vm =>
                    {
                        if (vm is {} d)
                        {
                            SetDetails(d);
                        }
                    }
                )
                .Subscribe()
                .DisposeWith(disposables);
        }

        private void OnCompletedChanged(ViewStates visibility)
        {
            RouteDetailsCompletionLabel.Visibility = visibility;
        }

        private void OnMenuViewModelChanged(MenuViewModel menuViewModel)
        {
            RouteDetailsMenuLayout.ViewModel = menuViewModel;
        }
        
        private void OnCoordinatesAndDeviceLocationChanged((Coordinates coordinates, DeviceLocation deviceLocation) coordinatesAndDeviceLocation)
        {
            var (coordinates, deviceLocation) = coordinatesAndDeviceLocation;

            // The first matching case wins. With both values, the map fits the item and the device
            // together. With only the device location, it goes to the device. With only the item's
            // coordinates, it goes to the item. With neither, the map is left unchanged.
            switch (coordinates, deviceLocation)
            {
                case (not null, not null): ViewModel.MapService.Navigate((Mapsui.IViewport)_mapControl.Viewport, _mapControl.Navigator, new[] { coordinates, deviceLocation.Coordinates }, _cornerRadiusMediumDp); break;
                case (_, not null):      ViewModel.MapService.Navigate((Mapsui.IViewport)_mapControl.Viewport,_mapControl.Navigator, deviceLocation.Coordinates,  _cornerRadiusMediumDp);       break;
                case (not null, _):      ViewModel.MapService.Navigate((Mapsui.IViewport)_mapControl.Viewport, _mapControl.Navigator, coordinates, _cornerRadiusMediumDp);                     break;
            }
        }

        /// <summary>
        /// Both alert helpers register the interaction with this fragment's Context and hand back
        /// the registration for the caller to dispose.
        /// </summary>
        private IDisposable RegisterAlert(Interaction<Alert, bool> interaction)
        {
            return _alertService.RegisterAlert(interaction, Context);
        }

        private IDisposable DisplayNotDrivingAlert(Interaction<Alert, bool> interaction)
        {
            return _alertService.RegisterAlert(interaction, Context);
        }

        private void OnSynchronizingChanged(ViewStates visibility)
        {
            SynchronizationPopup.Visibility = visibility;
        }

        private void OnVmChanged(IRouteItemViewModel vm)
        {
            if (vm is { })
            {
                SetDetails(vm);
            }
        }

        /// <summary>
        /// True shows the popup and false hides it.
        /// </summary>
        private void OnShowNotDrivingPopupChanged(bool showNotDriving)
        {
            NotDrivingPopup.Visibility = showNotDriving ? ViewStates.Visible : ViewStates.Gone;
        }

        private void Navigate(INavigationArgs args)
        {
            if (args is RoutePreparationArgs routePreparationArgs)
            {
                FindNavController().NavigateToRoutePreparation(routePreparationArgs);
            }
        }

        private void NavigateToArrivalCommand(INavigationArgs args)
        {
            if (args is ArrivalArgs arrivalArgs)
            {
                var extras = new FragmentNavigator.Extras.Builder()
                             .AddSharedElement(RouteDetailsRoot, arrivalArgs.Grouped ? "GroupArrivalRoot" : "ArrivalRoot")
                             .Build();

                FindNavController().NavigateToArrival(arrivalArgs, extras);
            }
        }

        private void NavigateToCompleteCommand(INavigationArgs args)
        {
            if (args is SurveyArgs surveyArgs)
            {
                FindNavController().NavigateToSurvey(surveyArgs);
            }
            else if (args is RouteItemDetailsArgs routeItemDetailsArgs)
            {
                FindNavController().NavigateToRouteItemDetails(routeItemDetailsArgs);
            }
        }

        private void NavigateToSyncCommand(SynchronisationArgs args)
        {
            FindNavController().NavigateToSynchronization(args);
        }
        
        /// <summary>
        /// Does nothing while ViewModel is null. Otherwise it subscribes so that the dismissal
        /// actually runs.
        /// </summary>
        private void DismissPopup()
        {
            ViewModel?
                .DismissPopup()
                .Subscribe();
        }

        #endregion
    }
}
