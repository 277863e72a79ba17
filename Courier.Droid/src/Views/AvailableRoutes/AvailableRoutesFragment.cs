/*
 * Shows the list of available routes with a collapsing header, a slide-in menu, pull-to-refresh, a
 * progress bar and panels for errors or an empty list, and checks for app updates through the Play
 * Core update manager on every resume. The constructor starts page initialization once and, when
 * it finishes, feeds the view model's route list into the RecyclerView. OnCreate builds the update
 * manager and the view model. OnCreateView binds controls and registers subscriptions in two
 * lifetimes: view-scoped ones in _viewCreationDisposables and activation-scoped ones through
 * WhenActivated, both released in OnDestroyView. App bar scrolling drives UpdateHeader, which
 * interpolates between sizes read by InitDimensions, and OnApplyWindowInsets pads views
 * differently on API 30+ and older.
 */
using Android.App;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.CoordinatorLayout.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Courier.Comparer;
using Courier.Droid.Services.Interfaces;
using Courier.Events;
using Courier.Resources;
using Courier.Storage.Interfaces;
using Courier.Utils;
using Courier.ViewModels;
using DynamicData;
using Google.Android.Material.AppBar;
using Google.Android.Material.Button;
using Google.Android.Material.BottomNavigation;
using Google.Android.Material.Card;
using Google.Android.Material.Dialog;
using Google.Android.Material.TextView;
using ReactiveUI;
using ReactiveUI.AndroidX;
using ReactiveUI.Fody.Helpers;
using EvriNor.Mobile.Core.Extensions;
using EvriNor.Mobile.Core.Initializers.Interfaces;
using EvriNor.Mobile.Core.Platforms.Android.Services.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using EvriNor.Mobile.Core.Views.Interfaces;
using Splat;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Xamarin.Google.Android.Play.Core.AppUpdate;
using Xamarin.Google.Android.Play.Core.Tasks;

namespace Courier.Droid.Views.AvailableRoutes
{
    /// <summary>
    /// Implements the insets listener so system bar sizes reach the header, menu button and menu,
    /// and the Play Core success listener so OnSuccess receives the update info requested in
    /// OnResume.
    /// </summary>
    public class AvailableRoutesFragment
        : ReactiveFragment<AvailableRoutesViewModel>, IPageView<AvailableRoutesViewModel>, ILoggingView,
            View.IOnApplyWindowInsetsListener, IOnSuccessListener
    {
        /// <summary>
        /// Request code passed to both StartUpdateFlowForResult calls in OnSuccess.
        /// </summary>
        private const int AppUpdateRequestCode = 100;
        
        /// <summary>
        /// These services are resolved from the Splat locator while the instance is being
        /// constructed, so they must be registered before the fragment is created.
        /// </summary>
        private readonly INativeAlertService _alertService =
            Locator.Current.GetService<INativeAlertService>();

        private readonly IMenuService _menuService =
            Locator.Current.GetService<IMenuService>();

        /// <summary>
        /// Holds the version code for which an update flow was last started; OnSuccess compares it
        /// with the available version so the same version is not offered again.
        /// </summary>
        private readonly IUpdateAttemptStorage _updateAttemptStorage =
            Locator.Current.GetService<IUpdateAttemptStorage>();

        /// <summary>
        /// Pixel values read by InitDimensions; each OffsetPx field is the span UpdateHeader
        /// interpolates across as the header goes from expanded to fully collapsed.
        /// </summary>
        private float _headerHeightPx;
        private float _headerMinHeightPx;
        private float _headerHeightMaxOffsetPx;

        private float _headerTextLeftMarginPx;
        private float _headerTextMaxLeftMarginPx;
        private float _headerTextMaxLeftMarginOffsetPx;

        private float _headerTextBottomMarginPx;
        private float _headerTextMaxBottomMarginPx;
        private float _headerTextMaxBottomMarginOffsetPx;

        /// <summary>
        /// The swipe refresh layout starts at top margin 0 and moves toward a negative margin; its
        /// offset is the positive distance between the two.
        /// </summary>
        private float _swipeRefreshTopMarginPx;
        private float _swipeRefreshMinTopMarginPx;
        private float _swipeRefreshMaxTopMarginOffsetPx;

        /// <summary>
        /// The offset equals the padding itself, so the list's top margin moves from one padding at
        /// full expansion to twice the padding at full collapse.
        /// </summary>
        private float _recyclerViewTopPaddingPx;
        private float _recyclerViewTopPaddingOffsetPx;

        private float _headerMaxElevationPx;
        /// <summary>
        /// Base top margin of the menu button; OnApplyWindowInsets adds the status bar inset to it
        /// each time.
        /// </summary>
        private float _menuButtonTopMargin;

        private readonly IObservable<Unit> _creation;

        /// <summary>
        /// Recreated in every OnCreateView and disposed in OnDestroyView, so subscriptions that
        /// touch inflated views do not outlive them.
        /// </summary>
        private CompositeDisposable? _viewCreationDisposables;
        /// <summary>
        /// Handle returned by WhenActivated; disposing it in OnDestroyView stops the activation
        /// bindings set up for the old view.
        /// </summary>
        private IDisposable? _activationSubscription;

        /// <summary>
        /// Created in OnCreate; OnResume and OnSuccess rely on it.
        /// </summary>
        private IAppUpdateManager _appUpdateManager;

        public AvailableRoutesFragment()
        {
            // InitAsync runs on the task pool; PublishLast with PermanentConnect subscribes once,
            // so InitViewModelInteractions runs once per fragment instance, and later subscribers
            // get the final value replayed.
            _creation = Locator
                .Current
                .GetService<IPageViewInitializer>()
                .InitAsync(this, RxApp.TaskpoolScheduler)
                .Do(_ => InitViewModelInteractions())
                .PublishLast()
                .PermanentConnect();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _appUpdateManager = AppUpdateManagerFactory.Create(Context);
            // A new view model is assigned on every OnCreate; the WhenAnyValue(ViewModel) pipeline
            // in InitViewModelInteractions switches over to its route list.
            ViewModel = new AvailableRoutesViewModel();
        }

        public override View? OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.available_routes_layout, container, false);

            // Fills the [WireUpResource] properties from the inflated view; ExplicitOptIn limits
            // this to marked properties, and every control used below depends on this having run
            // first.
            this.WireUpControls(view, ReactiveUI.ControlFetcherMixin.ResolveStrategy.ExplicitOptIn);
            
            // Must run before the first UpdateHeader, which divides by the header span computed
            // here.
            InitDimensions();

            // A left pivot makes the header text shrink toward its left edge; UpdateHeader sets
            // the vertical pivot to the bottom.
            HeaderText.PivotX = 0;
            HeaderText.Text = AppResources.AvailableRoutesHeaderText;
            
            NoRoutesTitle.Text = AppResources.AvailableRoutesNoRoutesTitle;
            NoRoutesMessage.Text = AppResources.AvailableRoutesNoRoutesMessage;
            RefreshButton.Text.Text = AppResources.AvailableRoutesRefreshButtonText;

            RecyclerView.SetLayoutManager(new LinearLayoutManager(Context));

            Root.SetOnApplyWindowInsetsListener(this);

            // On API 30+ the window stops fitting system windows, and older versions use the
            // layout flags instead; either way content extends under the system bars and
            // OnApplyWindowInsets pads views itself.
            if ((int)Build.VERSION.SdkInt >= 30)
            {
                Activity.Window?.SetDecorFitsSystemWindows(false);
            }
            else
            {
                Root.SystemUiVisibility =
                    (StatusBarVisibility)(SystemUiFlags.LayoutStable | SystemUiFlags.LayoutFullscreen);
            }

            _viewCreationDisposables = new CompositeDisposable();

            // The app bar offset is 0 when expanded and grows negative while collapsing, so the
            // absolute value is the collapsed distance; DistinctUntilChanged skips repeated
            // offsets so the header is only relaid out on real changes.
            Observable
                .FromEventPattern<AppBarLayout.OffsetChangedEventArgs>(AppBarLayout, "OffsetChanged",
                    RxApp.MainThreadScheduler)
                .Select(offsetChange => Math.Abs(offsetChange.EventArgs.VerticalOffset))
                .DistinctUntilChanged()
                .Do(UpdateHeader)
                .Subscribe()
                .DisposeWith(_viewCreationDisposables);

            MenuButton
                .Events().Click
                .Do(_ => OpenMenu())
                .Subscribe()
                .DisposeWith(_viewCreationDisposables);

            // A tap on the overlay behind the open menu closes it.
            AvailableRoutesOverlay
                .Events()
                .Click
                .Do(_ => CloseMenu())
                .Subscribe()
                .DisposeWith(_viewCreationDisposables);
            
            // The pull-to-refresh gesture runs RefreshRoutesCommand; this binding lives for the
            // whole view, not only while activated.
            Observable
                .FromEventPattern(SwipeRefreshLayout, "Refresh", RxApp.MainThreadScheduler)
                .Select(_ => Unit.Default)
                .InvokeCommand(this, x => x.ViewModel!.RefreshRoutesCommand)
                .DisposeWith(_viewCreationDisposables);
            
            // Bindings inside are created on each activation and disposed on deactivation through
            // the supplied disposables.
            _activationSubscription = this
                .WhenActivated(disposables =>
                {
                    Observable
                        .FromEventPattern(RefreshButton, nameof(RefreshButton.Clicked))
                        .Select(_ => Unit.Default)
                        .InvokeCommand(ViewModel, x => x.RefreshRoutesCommand)
                        .DisposeWith(disposables);
                    
                    // The menu layout receives the menu view model only once it is non-null, and
                    // again whenever it is replaced.
                    ViewModel
                        .WhenAnyValue(viewModel => viewModel.MenuViewModel)
                        .Where(menuViewModel => menuViewModel != null)
                        .Do(menu =>
                        {
                            AvailableRoutesMenuLayout.ViewModel = menu;
                        })
                        .Subscribe()
                        .DisposeWith(disposables);
                    
                    // Any result of a refresh clears Fetching, which hides the progress bar.
                    ViewModel
                        .RefreshRoutesCommand
                        .Select(_ => false)
                        .BindTo(ViewModel, viewModel => viewModel.Fetching)
                        .DisposeWith(disposables);
                    
                    // A refresh failure also clears Fetching, since a failed command produces no
                    // result for the binding above.
                    ViewModel
                        .RefreshRoutesCommand
                        .ThrownExceptions
                        .SelectMany(_ => Observable.Return(false))
                        .BindTo(ViewModel, viewModel => viewModel.Fetching)
                        .DisposeWith(disposables);
                    
                    // When execution stops, whether it succeeded or failed, the pull-to-refresh
                    // spinner is turned off.
                    ViewModel
                        .RefreshRoutesCommand
                        .IsExecuting
                        .Where(isExecuting => !isExecuting)
                        .Do(_ => SwipeRefreshLayout.Refreshing = false)
                        .Subscribe()
                        .DisposeWith(disposables);

                    _alertService.RegisterAlert(ViewModel.LogoutInteraction, Context)
                        .DisposeWith(disposables);

                    ViewModel
                        .OnLogout
                        .Do(_ =>
                        {
                            // Logout is broadcast on the message bus; the view-scoped OnLogout
                            // subscription further down also closes the menu and runs Back.
                            MessageBus.Current.SendMessage(new OnLogoutEvent());
                        })
                        .Subscribe()
                        .DisposeWith(disposables);

                    _alertService.RegisterAlert(ViewModel.StopDrivingConfirmation, Context)
                        .DisposeWith(disposables);

                    ViewModel
                        .OnBackClickBlock
                        .Do(_ =>
                        {
                            MessageBus.Current.SendMessage(new OnBackClickBlockEvent());
                        })
                        .Subscribe()
                        .DisposeWith(disposables);

                    // WhenAnyObservable re-subscribes when ViewModel or MenuViewModel changes, so
                    // BackToRouteCommand from the current menu always triggers Back.
                    this.WhenAnyObservable(fragment => fragment.ViewModel!.MenuViewModel.BackToRouteCommand)
                        .Do(_ => ViewModel.Back.Execute().Subscribe())
                        .Subscribe()
                        .DisposeWith(disposables);

                    // Emits a triple whenever any of the three flags changes, with the current
                    // values of all three.
                    var errorMessageObservable = ViewModel
                        .WhenAnyValue(
                            viewModel => viewModel.ShowPermissionsError,
                            viewModel => viewModel.ShowUnknownError,
                            viewModel => viewModel.ShowNoRoutes);
                    
                    ViewModel
                        .WhenAnyValue(viewModel => viewModel.Fetching)
                        .Do(fetching =>
                        {
                            // Invisible keeps the progress bar's layout space, so content does not
                            // shift while fetching.
                            ProgressBar.Visibility = fetching ? ViewStates.Visible : ViewStates.Invisible;
                        })
                        .Subscribe()
                        .DisposeWith(disposables);

                    errorMessageObservable
                        .Do(triple =>
                        {
                            var (noPermissions, error, noRecords) = triple;

                            // Texts fall back to the unknown error whenever permissions are not
                            // the problem. For example (false, true, false) shows the unknown
                            // error texts with the error panel visible, and (false, false, true)
                            // sets the same texts but shows only the no-routes panel.
                            ErrorTitle.Text = noPermissions
                                ? AppResources.AvailableRoutesNoPermissionsTitle
                                : AppResources.AvailableRoutesUnknownErrorTitle;

                            ErrorMessage.Text = noPermissions
                                ? AppResources.AvailableRoutesNoPermissionsMessage
                                : AppResources.AvailableRoutesUnknownErrorMessage;

                            NoRoutes.Visibility = noRecords
                                ? ViewStates.Visible
                                : ViewStates.Invisible;

                            Error.Visibility = noPermissions || error
                                ? ViewStates.Visible
                                : ViewStates.Invisible;
                        })
                        .Subscribe()
                        .DisposeWith(disposables);

                    // The outer subscription and the inner one to To end with the activation.
                    ViewModel
                        .OnMenuService
                        .WhereNotNull()
                        .Do(menuService =>
                        {
                            // The menu service gets the current view model before its navigation
                            // stream is subscribed below.
                            menuService.ViewModel = ViewModel;
                        })
                        .Do(menuService =>
                        {
                            // Each emission from To closes the menu and then passes the emitted
                            // value to Back.
                            menuService
                                .To
                                .Do(_ =>
                                {
                                    CloseMenu();
                                })
                                .Select(res => res)
                                .InvokeCommand(ViewModel, x => x.Back)
                                .DisposeWith(disposables);
                        })
                        .Subscribe()
                        .DisposeWith(disposables);
                });

            // Scoped to the view, not to activation: choosing available routes in the menu closes
            // it and reloads through FetchRoutesCommand.
            this.WhenAnyObservable(fragment => fragment.ViewModel!.MenuViewModel.ShowAvailableRoutesCommand)
                .Do(_ => CloseMenu())
                .InvokeCommand(ViewModel, x => x.FetchRoutesCommand)
                .DisposeWith(_viewCreationDisposables);

            // On logout the menu is closed and the view model navigates back.
            ViewModel
                .OnLogout
                .Do(_ => CloseMenu())
                .InvokeCommand(ViewModel, x => x.Back)
                .DisposeWith(_viewCreationDisposables);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Each resume requests fresh update info; the result arrives in OnSuccess through this
            // listener.
            _appUpdateManager.AppUpdateInfo.AddOnSuccessListener(this);
        }

        public override void OnDestroyView()
        {
            // Activation bindings go first, then view-scoped subscriptions, then the menu layout,
            // all before the base class tears the view down.
            _activationSubscription?.Dispose();
            _activationSubscription = null;
            
            _viewCreationDisposables?.Dispose();
            _viewCreationDisposables = null;
            
            AvailableRoutesMenuLayout?.Dispose();
            
            base.OnDestroyView();
        }

        /// <summary>
        /// Handles update info from the request made in OnResume.
        /// </summary>
        public void OnSuccess(Java.Lang.Object? p0)
        {
            var appUpdateInfo = (AppUpdateInfo) p0;

            // This availability value only leads to an update when an immediate update is allowed,
            // and then only after checking the stored version.
            if (appUpdateInfo.UpdateAvailability() == 2 && appUpdateInfo.IsUpdateTypeAllowed(AppUpdateType.Immediate))
            {
                _updateAttemptStorage
                    .GetVersionCode()
                    .SelectMany(postponedVersionCode =>
                    {
                        // An update starts when nothing is stored or the stored code is lower.
                        // With 41 stored and 42 available, the flow starts and 42 is saved; on the
                        // next resume 42 is not lower than 42, so no prompt is shown.
                        if (postponedVersionCode == null || postponedVersionCode < appUpdateInfo.AvailableVersionCode())
                        {
                            _appUpdateManager?.StartUpdateFlowForResult(appUpdateInfo, AppUpdateType.Immediate, Activity, AppUpdateRequestCode);
                            return _updateAttemptStorage.SaveVersionCode(appUpdateInfo.AvailableVersionCode());
                        }

                        // The stored version is current, so nothing is started or saved.
                        return Observable.Return(Unit.Default);
                    })
                    .Subscribe();
            }
            else if (appUpdateInfo.UpdateAvailability() == 3)
            {
                // For this availability value the immediate flow is restarted without checking the
                // stored version.
                _appUpdateManager?.StartUpdateFlowForResult(appUpdateInfo, AppUpdateType.Immediate, Activity, AppUpdateRequestCode);
            }
        }

        public WindowInsets OnApplyWindowInsets(View v, WindowInsets? insets)
        {
            // Top and bottom system inset sizes in pixels.
            var (top, bottom) = Utils.GetSystemInsets(insets);

            Utils.SetBottomPadding(Root, bottom);

            var headerMenuMarginParams = MenuButton.LayoutParameters as ViewGroup.MarginLayoutParams;
            // Recomputed from the base margin every time, so repeated inset passes do not stack
            // up.
            headerMenuMarginParams!.TopMargin = (int)_menuButtonTopMargin + top;

            if ((int)Build.VERSION.SdkInt >= 30)
            {
                // On API 30+ only the app bar gets top padding, and the insets are reported as
                // consumed.
                Utils.SetTopPadding(AppBarLayout, top);

                AvailableRoutesMenuLayout.DispatchApplyWindowInsets(insets);

                return WindowInsets.Consumed;
            }

            // On older versions the header height and minimum height grow by the top inset so the
            // collapsed header still clears the status bar; with height 200, minimum 56 and inset
            // 24 they become 224 and 80.
            var headerMarginParams = CollapsingLayout.LayoutParameters as ViewGroup.MarginLayoutParams;
            headerMarginParams!.Height = (int)_headerHeightPx + top;
            CollapsingLayout.SetMinimumHeight((int)_headerMinHeightPx + top);

            Utils.SetTopPadding(CollapsingLayout, top);
            // The menu receives the insets before they are consumed.
            AvailableRoutesMenuLayout.DispatchApplyWindowInsets(insets);

            return insets?.ConsumeSystemWindowInsets();
        }

        /// <summary>
        /// Reads through Resources, so the fragment must be attached; called from OnCreateView.
        /// </summary>
        private void InitDimensions()
        {
            var resources = Resources!;

            _headerHeightPx = resources.GetDimension(Resource.Dimension.startDestinationHeaderImageHeight);
            _headerMinHeightPx = resources.GetDimension(Resource.Dimension.startDestinationHeaderRefItemLayoutHeight);

            // Collapse span that UpdateHeader divides by; if both dimensions are equal the
            // division yields infinity or NaN.
            _headerHeightMaxOffsetPx = _headerHeightPx - _headerMinHeightPx;

            _headerTextLeftMarginPx = resources.GetDimension(Resource.Dimension.startDestinationHeaderTextLeftMargin);
            _headerTextMaxLeftMarginPx = resources.GetDimension(Resource.Dimension.startDestinationMaxHeaderTextLeftMargin);

            _headerTextMaxLeftMarginOffsetPx = _headerTextMaxLeftMarginPx - _headerTextLeftMarginPx;

            _headerTextBottomMarginPx = resources.GetDimension(Resource.Dimension.startDestinationHeaderTextBottomMargin);
            _headerTextMaxBottomMarginPx =
                resources.GetDimension(Resource.Dimension.startDestinationMaxHeaderTextBottomMargin);

            _headerTextMaxBottomMarginOffsetPx = _headerTextMaxBottomMarginPx - _headerTextBottomMarginPx;

            _swipeRefreshTopMarginPx = 0;
            // Stored negated, so the offset below is 0 minus the negative margin, which is the
            // dimension itself.
            _swipeRefreshMinTopMarginPx = -resources.GetDimension(Resource.Dimension.startDestinationSwipeRefreshMinTopMargin);

            _swipeRefreshMaxTopMarginOffsetPx = _swipeRefreshTopMarginPx - _swipeRefreshMinTopMarginPx;

            _recyclerViewTopPaddingPx = resources.GetDimension(Resource.Dimension.startDestinationRecyclerViewTopPadding);
            _recyclerViewTopPaddingOffsetPx = _recyclerViewTopPaddingPx;
            
            _headerMaxElevationPx = resources.GetDimension(Resource.Dimension.startDestinationHeaderMaxElevation);

            _menuButtonTopMargin = resources.GetDimension(Resource.Dimension.startDestinationMenuButtonTopMargin);
        }

        /// <summary>
        /// Maps the offset to a ratio s from 0 (expanded) to 1 (collapsed) and applies it
        /// everywhere. With header 200 and minimum 56 the span is 144; an offset of 72 gives s =
        /// 0.5, image alpha 127, text scale 0.87 and half the maximum elevation.
        /// </summary>
        private void UpdateHeader(int verticalOffset)
        {
            // We need to normalize the scroll value as we used in the CollapsingToolbarLayout
            var scrollValueNormalized = verticalOffset / _headerHeightMaxOffsetPx;

            var scrollValueNormalizedReversed = 1f - scrollValueNormalized;

            // The header image fades from fully opaque (255) at expansion to transparent at full
            // collapse.
            HeaderImage.ImageAlpha = (int)(scrollValueNormalizedReversed * 255);

            var layoutParamsHeaderText = HeaderText.LayoutParameters as ViewGroup.MarginLayoutParams;
            layoutParamsHeaderText!.LeftMargin =
                (int)(_headerTextLeftMarginPx + _headerTextMaxLeftMarginOffsetPx * scrollValueNormalized);
            layoutParamsHeaderText.BottomMargin =
                (int)(_headerTextBottomMarginPx + _headerTextMaxBottomMarginOffsetPx * scrollValueNormalized);

            HeaderText.PivotY = HeaderText.Height;
            // The text shrinks to 74 percent of its size when fully collapsed.
            HeaderText.ScaleX = 1f - scrollValueNormalized * 0.26f;
            HeaderText.ScaleY = 1f - scrollValueNormalized * 0.26f;

            HeaderText.RequestLayout();

            var layoutParamsSwipeRefresher = SwipeRefreshLayout.LayoutParameters as ViewGroup.MarginLayoutParams;
            // Moves the refresh layout's top margin from 0 down to the negative minimum as the
            // header collapses.
            layoutParamsSwipeRefresher!.TopMargin =
                (int)(_swipeRefreshTopMarginPx - _swipeRefreshMaxTopMarginOffsetPx * scrollValueNormalized);

            SwipeRefreshLayout.RequestLayout();

            var layoutParamsRecyclerView = RecyclerView.LayoutParameters as ViewGroup.MarginLayoutParams;
            layoutParamsRecyclerView!.TopMargin =
                (int)(_recyclerViewTopPaddingPx + _recyclerViewTopPaddingOffsetPx * scrollValueNormalized);

            RecyclerView.RequestLayout();

            // The header lifts from no elevation to the maximum as it collapses.
            CollapsingLayout.Elevation = _headerMaxElevationPx * scrollValueNormalized;
        }

        private void OpenMenu()
        {
            // The menu service animates or shows the menu and overlay relative to the root layout.
            _menuService.OpenMenu(
                AvailableRoutesMenuLayout,
                AvailableRoutesOverlay,
                Root);
        }

        private void CloseMenu()
        {
            _menuService.CloseMenu(
                AvailableRoutesMenuLayout,
                AvailableRoutesOverlay,
                Root);
        }

        /// <summary>
        /// Runs once, after page initialization completes, as a side effect in the constructor's
        /// pipeline.
        /// </summary>
        private void InitViewModelInteractions()
        {
            // Switch drops the previous view model's list when a new one is assigned.
            // StartWithEmpty gives the adapter an empty list until the first change set arrives,
            // and each snapshot is sorted by route description on the task pool.
            var routeCollections = this
                .WhenAnyValue(fragment => fragment.ViewModel)
                .Where(viewModel => viewModel != null)
                .Select(viewModel => viewModel!
                    .RouteViewModels
                    .ObserveOn(RxApp.TaskpoolScheduler)
                    .ToCollection()
                    .StartWithEmpty()
                    .Select(collection => collection
                        .OrderBy(route => route.RouteDescription, RouteDescriptionComparer)
                        .ToList()))
                .Switch()
                .Select(collection => new ObservableCollection<AvailableRouteViewModel>(collection));

            // Waits for a non-null RecyclerView, which can be assigned after initialization
            // finishes; the result is moved to the main thread before views are touched.
            routeCollections
                .CombineLatest(this
                    .WhenAnyValue(fragment => fragment.RecyclerView)
                    .Where(recyclerView => recyclerView != null), (collection, recycler) =>
                    (collection, recycler))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(collectionAndRecycler =>
                {
                    var (obsCollection, recyclerView) = collectionAndRecycler;

                    // A new adapter is built around each new sorted snapshot.
                    var adapter = new AvailableRoutesAdapter(obsCollection);

                    // The first snapshot sets the adapter; later snapshots swap it and recycle
                    // existing views.
                    if (recyclerView.GetAdapter() == null)
                    {
                        recyclerView.SetAdapter(adapter);
                    }
                    else
                    {
                        recyclerView.SwapAdapter(adapter, true);
                        // Removes the header decoration added for the previous adapter so exactly
                        // one decoration stays attached.
                        recyclerView
                            .RemoveItemDecorationAt(0);
                    }

                    // The header decoration is tied to the current adapter.
                    recyclerView.AddItemDecoration(new AvailableRouteHeaderDecoration(adapter));
                })
                .Subscribe();
        }

        [WireUpResource]
        private CoordinatorLayout Root { get; set; }
        [WireUpResource] 
        private SwipeRefreshLayout SwipeRefreshLayout { get; set; }

        /// <summary>
        /// [Reactive] raises change notifications, so InitViewModelInteractions sees when
        /// WireUpControls assigns this property.
        /// </summary>
        [WireUpResource]
        [Reactive] 
        private RecyclerView RecyclerView { get; set; }
        [WireUpResource] 
        private AppBarLayout AppBarLayout { get; set; }
        [WireUpResource] 
        private CollapsingToolbarLayout CollapsingLayout { get; set; }
        [WireUpResource] 
        private ImageView HeaderImage { get; set; }
        [WireUpResource]
        private TextView HeaderText { get; set; }
        /// <summary>
        /// The menu view that receives the menu view model, inset dispatches and open or close
        /// calls.
        /// </summary>
        [WireUpResource]
        private Menu AvailableRoutesMenuLayout { get; set; }
        [WireUpResource]
        private ImageButton MenuButton { get; set; }
        [WireUpResource]
        private View AvailableRoutesOverlay { get; set; }
        [WireUpResource]
        private LinearLayout NoRoutes { get; set; }
        [WireUpResource]
        private TextView NoRoutesTitle { get; set; }
        [WireUpResource]
        private TextView NoRoutesMessage { get; set; }
        [WireUpResource]
        private ScalingRoundedButton RefreshButton { get; set; }
        [WireUpResource]
        private LinearLayout Error { get; set; }
        [WireUpResource]
        private TextView ErrorTitle { get; set; }
        [WireUpResource]
        private TextView ErrorMessage { get; set; }
        [WireUpResource]
        private ProgressBar ProgressBar { get; set; }

        /// <summary>
        /// Not assigned anywhere in this class.
        /// </summary>
        public ILoggingService LoggingService { get; set; }
        /// <summary>
        /// One shared comparer used to sort every route snapshot.
        /// </summary>
        private static readonly RouteDescriptionComparer RouteDescriptionComparer = new RouteDescriptionComparer();
    }
}
