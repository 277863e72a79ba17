/*
 * A reactive Android frame layout for a menu panel that shows either a profile section with a
 * logout action or a route-info section with route actions, depending on the view model's menu
 * type. Init inflates the layout, wires the controls and sets their texts. It also sets up a
 * collapse button that toggles the logout group, rotates an arrow and animates the background's
 * corner radii. Each time a non-null view model is assigned, a fresh set of bindings is built in a
 * CompositeDisposable, and Switch disposes the previous set. Command results drive navigation, and
 * window insets push the top guides below the system bars.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Android.Animation;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using Courier.Droid.Services.Navigation;
using Courier.Extensions;
using Courier.Models.Util;
using Courier.Resources;
using Courier.ViewModels;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace Courier.Droid.Views
{
    /// <summary>
    /// Implements IViewFor so that ReactiveUI's WhenAnyValue, OneWayBind and BindCommand can target
    /// this view through its ViewModel property.
    /// </summary>
    public class Menu : ReactiveFrameLayout, IViewFor<MenuViewModel>
    {
        /// <summary>
        /// Length of the corner animation in milliseconds, as ValueAnimator.SetDuration expects.
        /// </summary>
        private const int CornersAnimationDuration = 250;
        /// <summary>
        /// Arrow rotation in degrees, used while the logout group is hidden.
        /// </summary>
        private const int ToggleImageRotationExpand = 180;
        private const int ToggleImageRotationCollapse = 0;

        /// <summary>
        /// Read once in Init; OnApplyWindowInsets adds the top system inset to it.
        /// </summary>
        private float _menuTopGuideBottomMargin;

        private float _cornerRadiusMedium;
        private float _cornerRadiusBig;
        /// <summary>
        /// Difference that lets the bottom radius slide from big to medium. With medium 8 and big
        /// 24, the offset is 16, so an animated value of 0.5 gives a bottom radius of 24 - 8 = 16.
        /// </summary>
        private float _cornerRadiusOffset;

        /// <summary>
        /// Holds the view-model binding chain so Dispose can tear it down.
        /// </summary>
        private IDisposable? _subscriptions;

        /// <summary>
        /// JNI constructor, used when the runtime wraps an existing Java object; it skips Init.
        /// </summary>
        protected Menu(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Menu(Context context) : base(context)
        {
            Init(context);
        }

        public Menu(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context);
        }

        public Menu(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(context);
        }

        private void Init(Context context)
        {
            _menuTopGuideBottomMargin = context.Resources.GetDimension(Resource.Dimension.menu_margin_top);

            _cornerRadiusMedium = context.Resources.GetDimension(Resource.Dimension.corner_radius_medium);
            _cornerRadiusBig = context.Resources.GetDimension(Resource.Dimension.corner_radius_big);
            _cornerRadiusOffset = _cornerRadiusBig - _cornerRadiusMedium;

            // Passing this as root attaches the inflated children to this view, so it must precede
            // WireUpControls, which looks them up.
            Inflate(context, Resource.Layout.view_menu, this);

            // ExplicitOptIn resolves only the properties marked WireUpResource.
            this.WireUpControls(ControlFetcherMixin.ResolveStrategy.ExplicitOptIn);

            // Mutate gives this view its own drawable state, so later SetCornerRadii calls do not
            // alter other views sharing the same background resource.
            GrowingBackground.Background?.Mutate();

            ProfileImage.ClipToOutline = true;

            StopRouteButton.SetText(AppResources.MenuStopRouteButtonText);
            StopsListButton.SetText(AppResources.MenuStopsListButtonText);
            ViewRoutesButton.SetText(AppResources.MenuAvailableRoutesButtonText);
            BackToRouteButton.SetText(AppResources.MenuBackToRouteButtonText);

            // Both button groups start hidden until the menu type selects one of them.
            ViewRoutesButtonGroup.Visibility = ViewStates.Gone;
            BackToRouteButtonGroup.Visibility = ViewStates.Gone;

            LogoutText.Text = AppResources.MenuLogoutButtonText;

            // Each click flips the logout group's visibility. For example, if it is Visible, the
            // click hides it, rotates the arrow to 180 and animates the top radius from 0 to
            // medium and the bottom radius from big to medium. SelectMany subscribes to each
            // click's animation observable, which is what starts it.
            CollapseButton.Events().Click.Select(_ => LogoutGroup.Visibility == ViewStates.Visible ? ViewStates.Gone : ViewStates.Visible)
                .SelectMany(visibility =>
                {
                    // Assign Logout visibility to group.
                    LogoutGroup.Visibility = visibility;

                    // Set toggle button rotation.
                    ToggleImage.Rotation = visibility == ViewStates.Gone ? ToggleImageRotationExpand : ToggleImageRotationCollapse;

                    // Animate corners.
                    return CreateCornersAnimator(visibility);
                })
                .Subscribe();

            // Null view models are skipped. The inner observable's CompositeDisposable is disposed
            // when Switch moves to the next view model or when _subscriptions is disposed.
            _subscriptions = this.WhenAnyValue(x => x.ViewModel).Where(viwModel => viwModel != null).Select(viewModel =>
                Observable.Create<Unit>(observer =>
                {
                    var disposables = new CompositeDisposable();

                    // ObserveOn moves the handler to the main thread because it changes view
                    // visibility and drawables.
                    this.WhenAnyValue(x => x.ViewModel!.MenuType)
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .Do(menuType =>
                        {
                            // Assumes the layout gives GrowingBackground a GradientDrawable
                            // background.
                            var gd = (GradientDrawable) GrowingBackground.Background;

                            switch (menuType)
                            {
                                case MenuType.Profile:
                                    LogoutGroup.Visibility = ViewStates.Visible;
                                    RouteGroup.Visibility = ViewStates.Gone;
                                    BackToRouteButtonGroup.Visibility = ViewStates.Gone;
                                    // Square top and big bottom corners match the collapse
                                    // animation's state at value 0.
                                    SetCornerRadius(gd, 0, _cornerRadiusBig);
                                    break;
                                case MenuType.RouteInfoAvailableRoutes:
                                    ShowRouteInfoBackToRoute(gd);
                                    break;
                                case MenuType.RouteInfoDriving:
                                    ShowRouteInfoViewRoutes(gd);
                                    break;
                                default:
                                    // Any menu type other than these three throws.
                                    throw new ArgumentOutOfRangeException(nameof(menuType), menuType, null);
                            }
                        })
                        .Subscribe()
                        .DisposeWith(disposables);

                    this.OneWayBind(viewModel, x => x.ProfileName, x => x.NameText.Text).DisposeWith(disposables);
                    this.OneWayBind(viewModel, x => x.ProfileEmail, x => x.EmailText.Text).DisposeWith(disposables);
                    this.OneWayBind(viewModel, x => x.RouteName, x => x.RouteNameText.Text).DisposeWith(disposables);

                    // A null stop count keeps the value already shown and only puts "-" into an
                    // empty field; a non-null count replaces it.
                    this.WhenAnyValue(x => x.ViewModel!.TotalStops).ObserveOn(RxApp.MainThreadScheduler).Do(stopsProgress =>
                    {
                        if (stopsProgress == null)
                        {
                            if (RouteInfoLayout.StopsParameter.Value == null)
                            {
                                RouteInfoLayout.StopsParameter.Value = "-";
                            }
                        }
                        else
                        {
                            RouteInfoLayout.StopsParameter.Value = stopsProgress;
                        }
                    }).Subscribe().DisposeWith(disposables);

                    // SetDistance applies the same keep-or-dash rule to the distance.
                    this.WhenAnyValue(x => x.ViewModel!.TotalDistanceKm).ObserveOn(RxApp.MainThreadScheduler).Do(SetDistance).Subscribe()
                        .DisposeWith(disposables);

                    this.BindCommand(viewModel, x => x.LogoutCommand, x => x.LogoutButton).DisposeWith(disposables);

                    // Observes the results of the current StopRouteCommand; Switch follows a
                    // replaced command instance. Navigation happens only for a true result. It is
                    // skipped when the routes destination is already current, so the same
                    // destination is not pushed twice.
                    this.WhenAnyValue(x => x.ViewModel!.StopRouteCommand)
                        .Select(command => command.Do(stopped =>
                        {
                            if (!stopped) return;

                            var navController = AndroidX.Navigation.Navigation.FindNavController(this);
                            if (navController.CurrentDestination.Id != Resource.Id.id_menu_routes_destination)
                            {
                                navController.NavigateToAvailableRoutes();
                            }
                        }))
                        .Switch()
                        .Subscribe()
                        .DisposeWith(disposables);

                    // The button only triggers the command; the subscription above reacts to its
                    // results.
                    this.BindCommand(viewModel, x => x.StopRouteCommand, x => x.StopRouteButton.Button).DisposeWith(disposables);

                    // Each result of the command is passed as navigation arguments to the stops
                    // destination.
                    this.WhenAnyValue(x => x.ViewModel!.ShowStopsListCommand)
                        .Select(command => command.Do(args => { AndroidX.Navigation.Navigation.FindNavController(this).NavigateToStops(args); }))
                        .Switch()
                        .Subscribe()
                        .DisposeWith(disposables);

                    this.BindCommand(viewModel, x => x.ShowStopsListCommand, x => x.StopsListButton.Button).DisposeWith(disposables);

                    this.WhenAnyValue(x => x.ViewModel!.ShowAvailableRoutesCommand)
                        .Select(command => command.Do(_ => { AndroidX.Navigation.Navigation.FindNavController(this).NavigateToAvailableRoutes(); }))
                        .Switch()
                        .Subscribe()
                        .DisposeWith(disposables);

                    this.BindCommand(viewModel, x => x.ShowAvailableRoutesCommand, x => x.ViewRoutesButton.Button)
                        .DisposeWith(disposables);

                    this.WhenAnyValue(x => x.ViewModel!.BackToRouteCommand)
                        .Select(command => command.Do(args => { AndroidX.Navigation.Navigation.FindNavController(this).NavigateToRouteItemDetails(args); }))
                        .Switch()
                        .Subscribe()
                        .DisposeWith(disposables);

                    this.BindCommand(viewModel, x => x.BackToRouteCommand, x => x.BackToRouteButton.Button).DisposeWith(disposables);

                    return disposables;
                }))
                .Switch()
                .Subscribe();
        }

        /// <summary>
        /// Bindings are disposed before the base view; nulling the field makes a repeated Dispose
        /// call do nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _subscriptions?.Dispose();
            _subscriptions = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Route-info variant in which only the back-to-route button group is visible.
        /// </summary>
        private void ShowRouteInfoBackToRoute(GradientDrawable growingBackground)
        {
            ShowRouteInfo(growingBackground);

            BackToRouteButtonGroup.Visibility = ViewStates.Visible;
            ViewRoutesButtonGroup.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Route-info variant in which only the view-routes button group is visible.
        /// </summary>
        private void ShowRouteInfoViewRoutes(GradientDrawable growingBackground)
        {
            ShowRouteInfo(growingBackground);

            BackToRouteButtonGroup.Visibility = ViewStates.Gone;
            ViewRoutesButtonGroup.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Both corners set to medium equal the collapse animation's state at value 1.
        /// </summary>
        private void ShowRouteInfo(GradientDrawable growingBackground)
        {
            LogoutGroup.Visibility = ViewStates.Gone;
            RouteGroup.Visibility = ViewStates.Visible;

            ToggleImage.Rotation = ToggleImageRotationExpand;

            SetCornerRadius(growingBackground, _cornerRadiusMedium, _cornerRadiusMedium);
        }

        /// <summary>
        /// Guides whose margins OnApplyWindowInsets shifts by the top system inset.
        /// </summary>
        [WireUpResource] private View TopLeftGuide { get; set; } = null!;
        [WireUpResource] private View TopRightGuide { get; set; } = null!;

        [WireUpResource] private ImageView ProfileImage { get; set; } = null!;

        // Guidelines.
        [WireUpResource] private View ProfileGuideline { get; set; } = null!;

        // Collapse button.
        [WireUpResource] private ImageView ToggleImage { get; set; } = null!;
        [WireUpResource] private Button CollapseButton { get; set; } = null!;

        // Logout.
        [WireUpResource] private Group LogoutGroup { get; set; } = null!;
        /// <summary>
        /// Its GradientDrawable background carries the corner radii set by the menu type and by the
        /// animation.
        /// </summary>
        [WireUpResource] private View GrowingBackground { get; set; } = null!;

        [WireUpResource] private RouteParameters RouteInfoLayout { get; set; } = null!;

        [WireUpResource] private MenuButton StopRouteButton { get; set; } = null!;
        [WireUpResource] private MenuButton StopsListButton { get; set; } = null!;
        [WireUpResource] private MenuButton ViewRoutesButton { get; set; } = null!;
        [WireUpResource] private MenuButton BackToRouteButton { get; set; } = null!;

        // Routes.
        [WireUpResource] private Group RouteGroup { get; set; } = null!;

        [WireUpResource] private Group ViewRoutesButtonGroup { get; set; } = null!;
        [WireUpResource] private Group BackToRouteButtonGroup { get; set; } = null!;

        // Texts.
        [WireUpResource] private TextView NameText { get; set; } = null!;
        [WireUpResource] private TextView EmailText { get; set; } = null!;
        [WireUpResource] private TextView LogoutText { get; set; } = null!;

        [WireUpResource] private TextView RouteNameText { get; set; } = null!;

        [WireUpResource] private Button LogoutButton { get; set; } = null!;

        /// <summary>
        /// Forward animation (0 to 1) when the logout group is hidden, reverse animation when it is
        /// shown. Defer delays starting the animator until subscription. Each frame then sets the
        /// top radius to value × medium and the bottom radius to big − value × offset, emitting
        /// Unit.
        /// </summary>
        private IObservable<Unit> CreateCornersAnimator(ViewStates logoutVisibility)
        {
            var animator = logoutVisibility == ViewStates.Gone ? ValueAnimator.OfFloat(0.0f, 1.0f) : ValueAnimator.OfFloat(1.0f, 0.0f);
            animator.SetDuration(CornersAnimationDuration);

            return Observable.Defer(() =>
            {
                var gd = (GradientDrawable) GrowingBackground.Background;

                animator.Start();

                return animator.Events().Update.Select(args => (float) args.Animation.AnimatedValue).Do(value =>
                {
                    var valueTop = value * _cornerRadiusMedium;
                    var valueBottom = _cornerRadiusBig - value * _cornerRadiusOffset;

                    SetCornerRadius(gd, valueTop, valueBottom);
                }).Select(_ => Unit.Default);
            });
        }

        /// <summary>
        /// SetCornerRadii takes x/y pairs for the top-left, top-right, bottom-right and bottom-left
        /// corners, so the first four entries round the top and the last four round the bottom.
        /// </summary>
        private static void SetCornerRadius(GradientDrawable gd, float valueTop, float valueBottom)
        {
            gd.SetCornerRadii(new float[] {valueTop, valueTop, valueTop, valueTop, valueBottom, valueBottom, valueBottom, valueBottom});
        }

        /// <summary>
        /// A blank distance keeps any non-blank value already shown and otherwise shows "-".
        /// </summary>
        private void SetDistance(string? totalDistanceKm)
        {
            if (string.IsNullOrWhiteSpace(totalDistanceKm))
            {
                var distanceValue = RouteInfoLayout.DistanceParameter.Value;
                RouteInfoLayout.DistanceParameter.Value = string.IsNullOrWhiteSpace(distanceValue) ? "-" : distanceValue;
                return;
            }

            RouteInfoLayout.DistanceParameter.Value = totalDistanceKm;
        }

        MenuViewModel? _viewModel;

        /// <summary>
        /// Raising the changing and changed notifications is what makes WhenAnyValue(x =&gt;
        /// x.ViewModel) in Init react to assignment.
        /// </summary>
        public MenuViewModel? ViewModel
        {
            get => _viewModel;
            set
            {
                this.RaisePropertyChanging();
                _viewModel = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Each margin becomes menu_margin_top plus the top inset, truncated to int. With a margin
        /// of 48 and an inset of 24, the guides get 72. On API 30 and later, the system-bar insets
        /// are read and Consumed is returned, so children receive no insets.
        /// </summary>
        public override WindowInsets? OnApplyWindowInsets(WindowInsets? insets)
        {
            if ((int) Build.VERSION.SdkInt >= 30)
            {
                var systemBars = insets?.GetInsets(WindowInsets.Type.SystemBars());
                var topInset = systemBars?.Top ?? 0;

                ((MarginLayoutParams) TopLeftGuide.LayoutParameters).BottomMargin = (int) _menuTopGuideBottomMargin + topInset;
                ((MarginLayoutParams) TopRightGuide.LayoutParameters).BottomMargin = (int) _menuTopGuideBottomMargin + topInset;

                ((MarginLayoutParams) ProfileGuideline.LayoutParameters).TopMargin = (int) _menuTopGuideBottomMargin + topInset;

                return WindowInsets.Consumed;
            }

            // Before API 30, the legacy system-window top inset is used instead, and the insets
            // are consumed through the older call.
            var oldTopInset = insets?.SystemWindowInsetTop ?? 0;

            ((MarginLayoutParams) TopLeftGuide.LayoutParameters).BottomMargin = (int) _menuTopGuideBottomMargin + oldTopInset;
            ((MarginLayoutParams) TopRightGuide.LayoutParameters).BottomMargin = (int) _menuTopGuideBottomMargin + oldTopInset;

            ((MarginLayoutParams) ProfileGuideline.LayoutParameters).TopMargin = (int) _menuTopGuideBottomMargin + oldTopInset;

            return insets?.ConsumeSystemWindowInsets();
        }

        object? IViewFor.ViewModel
        {
            get => ViewModel;
            // A null value stays null, while a non-null value of another type throws
            // InvalidCastException.
            set => ViewModel = (MenuViewModel) value;
        }
    }
}
