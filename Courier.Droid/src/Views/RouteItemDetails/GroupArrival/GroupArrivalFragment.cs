/*
 * Shows the arrival screen for a group of items at one stop and turns its buttons into stop
 * completion or a return to driving. The constructor starts page initialization once. OnCreateView
 * builds a GroupArrivalViewModel from saved state or navigation arguments, and each activation
 * waits for that initialization before wiring the UI to the view model. When StopParameters
 * arrive, the list, the age-check layout and the completion buttons are filled, and command
 * results are turned into navigation calls. Subscriptions live in one CompositeDisposable, created
 * in OnCreateView and disposed in OnDestroyView.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Transitions;
using Android.Views;
using Android.Widget;
using AndroidX.Activity;
using AndroidX.AppCompat.App;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.View;
using AndroidX.Lifecycle;
using AndroidX.Navigation;
using AndroidX.RecyclerView.Widget;
using Courier.Converters.Interfaces;
using Courier.Droid.Services.Navigation;
using Courier.Droid.Views.Transition;
using Courier.Factory.Interfaces;
using Courier.Factory.Service.Interfaces;
using Courier.Models;
using Courier.Models.Navigation;
using Courier.Models.Navigation.Interfaces;
using Courier.Resources;
using Courier.Services.StopCompletion.Interfaces;
using Courier.ViewModels.Initializers.Interfaces;
using Courier.ViewModels.Interfaces;
using Courier.ViewModels.RouteItemDetails;
using ReactiveUI;
using ReactiveUI.AndroidX;
using EvriNor.Mobile.Core.Extensions;
using EvriNor.Mobile.Core.Initializers.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using EvriNor.Mobile.Core.Views.Interfaces;
using Splat;
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace Courier.Droid.Views.RouteItemDetails.GroupArrival
{
    public class GroupArrivalFragment : ReactiveFragment<GroupArrivalViewModel>, IPageView<GroupArrivalViewModel>, View.IOnApplyWindowInsetsListener
    {
        /// <summary>
        /// Transition name given to ArrivalRoot, so the shared-element enter and return transitions
        /// set in OnCreate can match it; it is public, so it can be referenced from outside this
        /// class.
        /// </summary>
        public const string RootTransitionName = "GroupArrivalRoot";

        /// <summary>
        /// A positive direction makes CanScrollVertically report whether the list can still scroll
        /// further down.
        /// </summary>
        private const int ScrollDirectionDown = 1;

        /// <summary>
        /// Bundle keys that OnSaveInstanceState writes and OnCreateView reads back to rebuild the
        /// view model.
        /// </summary>
        private const string CompanyIdKey = "CompanyIdKey";
        private const string RouteIdKey = "RouteIdKey";
        private const string StopIdKey = "StopIdKey";
        private const string CanCompleteKey = "CanCompleteKey";
        private const string HasAlcoholKey = "HasAlcoholKey";
        private const string IsForDrivingKey = "IsForDrivingKey";

        /// <summary>
        /// Result of the single initialization run; PublishLast caches its last value, so
        /// subscribers that arrive after it has finished still receive it.
        /// </summary>
        private readonly IObservable<Unit> _creation;

        /// <summary>
        /// Button text colors for the enabled and disabled states, loaded in OnCreateView and
        /// chosen by SetupCompletionButton.
        /// </summary>
        private ColorStateList _buttonTextColor;
        private ColorStateList _buttonTextColorDisabled;
        /// <summary>
        /// Subtracted from the age-check container height when computing the list's bottom padding.
        /// </summary>
        private float _arrivalGroupBottomMargin;

        /// <summary>
        /// Exists only while the view exists, so a recreated view starts with fresh subscriptions.
        /// </summary>
        private CompositeDisposable? _subscriptions;

        /// <summary>
        /// Holds saved state from OnCreate until OnCreateView consumes it; while it is set,
        /// OnSaveInstanceState copies from it instead of reading ViewModel.
        /// </summary>
        private Bundle? _restorationBundle;

        public GroupArrivalFragment()
        {
            // Initialization runs on the task pool and starts here, before any view exists.
            _creation = Locator.Current.GetService<IPageViewInitializer>()
                    .InitAsync(this, RxApp.TaskpoolScheduler)
                    .PublishLast()
                    .PermanentConnect();
        }

        public override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SharedElementEnterTransition = new EnterArrivalTransition();
            SharedElementReturnTransition = new ReturnArrivalTransition();
            if (savedInstanceState is not null) _restorationBundle = savedInstanceState;
            // The callback receives a function rather than the view model, because ViewModel is
            // only assigned later, in OnCreateView. Registering it with this fragment as the
            // lifecycle owner ties the callback to the fragment's lifecycle.
            this.Activity.OnBackPressedDispatcher.AddCallback(this, new BackPressedCallback(() => ViewModel));
        }

        public override View? OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.Fragment_GroupArrival, container, false);
            // ExplicitOptIn resolves only the properties marked WireUpResource, so this must run
            // before any of them is touched below.
            this.WireUpControls(view, ReactiveUI.ControlFetcherMixin.ResolveStrategy.ExplicitOptIn);
            ArrivalRoot.SetOnApplyWindowInsetsListener(this);
            ViewCompat.SetTransitionName(ArrivalRoot, RootTransitionName);

            _buttonTextColor = GetColorStateList(Resource.Color.primaryBackground);
            _buttonTextColorDisabled = GetColorStateList(Resource.Color.textSecondaryNotActive);
            _arrivalGroupBottomMargin = Resources.GetDimension(Resource.Dimension.arrivalGroupBottomMargin);
            // Needs Context for color lookups, so it can only run once the fragment is attached.
            StyleCompletionButton();

            HeaderTitle.Text = AppResources.ArrivalTitle;

            ScrollingContent.SetLayoutManager(new LinearLayoutManager(Context));
            ScrollingContent.NestedScrollingEnabled = false;

            AgeCheckTitle.Text = AppResources.ArrivalAgeCheckTitle;
            CompletionButton.TextView.Text = AppResources.GroupArrivalButtonTitle;
            AgeCheckCompletionButton.TextView.Text = AppResources.GroupArrivalButtonTitle;

            // After a restore, the view model is rebuilt from the saved ids, and the saved flags
            // are applied at once so the screen does not wait for the view model. Clearing the
            // bundle makes later saves read the live ViewModel.
            if (savedInstanceState is not null)
            {
                ViewModel = new GroupArrivalViewModel(
                    savedInstanceState.GetString(RouteIdKey),
                    savedInstanceState.GetString(CompanyIdKey),
                    savedInstanceState.GetString(StopIdKey),
                    savedInstanceState.GetBoolean(IsForDrivingKey));

                SetupCompletionButtons(savedInstanceState.GetBoolean(CanCompleteKey));
                SetAgeCheck(savedInstanceState.GetBoolean(HasAlcoholKey));
                _restorationBundle = null;
            }
            else
            {
                var args = Arguments.GetArrivalArgs();

                ViewModel = new GroupArrivalViewModel(
                    args.RouteId,
                    args.CompanyId,
                    args.StopId,
                    args.IsForDriving);
            }

            _subscriptions = new CompositeDisposable();

            _creation
                .ObserveOn(RxApp.TaskpoolScheduler)
                .Subscribe()
                .DisposeWith(_subscriptions);

            // Scrolling and relayout can both change whether more content lies below, so either
            // one refreshes the bottom shadow.
            IObservable<Unit> scrollChange = 
                from _ in ScrollingContent.Events().ScrollChange select Unit.Default;

            IObservable<Unit> layoutChange =
                from _ in ScrollingContent.Events().LayoutChange select Unit.Default;

            scrollChange.Merge(layoutChange)
                .Do(_ => UpdateScrollShadows())
                .Subscribe()
                .DisposeWith(_subscriptions);

            // In both paths the buttons start disabled, overriding any restored flag, until
            // StopParameters arrive and CanCompleteStop is applied.
            SetupCompletionButtons(false);

            // WhenAnyObservable follows ViewModel replacement; this subscription sits outside
            // WhenActivated, so it lasts until OnDestroyView.
            this.WhenAnyObservable(x => x.ViewModel.BackToDrivingCommand)
                .Do(_ => AndroidX.Navigation.Navigation.FindNavController(this.View).NavigateUp())
                .Subscribe()
                .DisposeWith(_subscriptions);

            // On each activation, waits for initialization, then watches StopParameters on the
            // task pool and does the UI work on the main thread. Once initialization has emitted,
            // the command handling and button bindings are wired on the main thread. The
            // activation's own disposable also joins _subscriptions.
            this.WhenActivated(disposables =>
                _creation
                    .ObserveOn(RxApp.TaskpoolScheduler)
                    .Do(_ =>
                        this.WhenAnyValue(x => x.ViewModel.StopParameters)
                            .Where(parameters => parameters is not null)
                            .ObserveOn(RxApp.MainThreadScheduler)
                            .Do(parameters =>
                            {
                                // Stop data is present, so the list replaces the loading
                                // indicator.
                                ScrollingContent.Visibility = ViewStates.Visible;
                                ProgressBar.Visibility = ViewStates.Gone;

                                // The age-check layout changes the list padding, so it must run
                                // before the shadow check.
                                SetAgeCheck(ViewModel.HasAlcohol);
                                UpdateScrollShadows();

                                ScrollingContent.SetAdapter(new GroupArrivalItemAdapter(ViewModel.Items));
                                SetupCompletionButtons(ViewModel.CanCompleteStop);

                                // WhenAnyValue emits the current value first, and that value was
                                // just applied, so only later changes are taken.
                                this.WhenAnyValue(x => x.ViewModel.CanCompleteStop)
                                    .Skip(1)
                                    .ObserveOn(RxApp.MainThreadScheduler)
                                    .Do(SetupCompletionButtons)
                                    .Subscribe()
                                    .DisposeWith(disposables);

                                // The progress bar shows again while a return to driving is
                                // running.
                                this.WhenAnyValue(x => x.ViewModel.BackingToDriving)
                                    .ObserveOn(RxApp.MainThreadScheduler)
                                    .Do(backing => ProgressBar.Visibility = backing ? ViewStates.Visible : ViewStates.Gone)
                                    .Subscribe()
                                    .DisposeWith(disposables);
                            })
                            .Subscribe()
                            .DisposeWith(disposables))
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Do(_ =>
                    {
                        this.WhenAnyObservable(x => x.ViewModel.CompleteStopCommand)
                            .Do(navigationArgs =>
                            {
                                // A NavigateBack result pops this screen and everything above it;
                                // item details args push the details screen instead.
                                if (navigationArgs is NavigateBack) AndroidX.Navigation.Navigation.FindNavController(this.View).PopBackStack(Resource.Id.groupArrivalFragment, true);
                                else if (navigationArgs is RouteItemDetailsArgs args) AndroidX.Navigation.Navigation.FindNavController(this.View).NavigateToRouteItemDetails(args);
                            })
                            .Subscribe()
                            .DisposeWith(disposables);

                        // Both completion buttons run the same command; only one of their
                        // containers is visible at a time.
                        this.BindCommand(ViewModel, vm => vm.CompleteStopCommand, v => v.CompletionButton.Button)
                            .DisposeWith(disposables);

                        this.BindCommand(ViewModel, vm => vm.CompleteStopCommand, v => v.AgeCheckCompletionButton.Button)
                            .DisposeWith(disposables);

                        this.BindCommand(ViewModel, vm => vm.BackToDrivingCommand, v => v.HeaderBackButton)
                            .DisposeWith(disposables);
                    })
                    .Subscribe()
                    .DisposeWith(disposables))
            .DisposeWith(_subscriptions);

            return view;
        }

        public override void OnDestroyView()
        {
            // Disposing here ends activation, scroll and command subscriptions, so none of them
            // touch views that no longer exist.
            _subscriptions?.Dispose();
            _subscriptions = null;
            base.OnDestroyView();
        }

        private void StyleCompletionButton()
        {
            StyleCompletionButton(CompletionButton);
            StyleCompletionButton(AgeCheckCompletionButton);
        }

        /// <summary>
        /// Rotating by 180 degrees flips the icon, which is then tinted with the primary background
        /// color.
        /// </summary>
        private void StyleCompletionButton(ScalingImageButton button)
        {
            button.ImageView.Rotation = 180;
            button.ImageView.ImageTintList = GetColorStateList(Resource.Color.primaryBackground);
        }

        /// <summary>
        /// With alcohol present, the age-check container replaces the plain button container. It
        /// uses Invisible rather than Gone when hidden, so it keeps its layout space.
        /// </summary>
        private void SetAgeCheck(bool hasAlcohol)
        {
            CompletionButtonContainer.Visibility = hasAlcohol ? ViewStates.Gone : ViewStates.Visible;
            AgeCheckContainer.Visibility = hasAlcohol ? ViewStates.Visible : ViewStates.Invisible;

            // Bottom padding keeps the last rows above the age-check overlay. For example, a 300
            // px container and a 48 px margin give 252 px; without alcohol the padding is 0.
            ScrollingContent.SetPadding(
                ScrollingContent.PaddingLeft,
                0,
                ScrollingContent.PaddingRight,
                (int)(hasAlcohol ? AgeCheckContainer.Height - _arrivalGroupBottomMargin : 0));
        }

        /// <summary>
        /// The shadow shows only while more content lies below the visible area.
        /// </summary>
        private void UpdateScrollShadows() =>
            ArrivalBottomScrollShadow.Visibility = ScrollingContent.CanScrollVertically(ScrollDirectionDown)
                ? ViewStates.Visible
                : ViewStates.Gone;

        public ILoggingService LoggingService { get; set; }

        /// <summary>
        /// Properties marked WireUpResource are filled by WireUpControls from layout views of the
        /// same name.
        /// </summary>
        [WireUpResource]
        private FrameLayout Container { get; set; }

        [WireUpResource]
        private LinearLayout ArrivalRoot { get; set; }

        [WireUpResource]
        private View ArrivalBottomScrollShadow { get; set; }

        [WireUpResource]
        private ScalingImageButton CompletionButton { get; set; }

        [WireUpResource]
        private RecyclerView ScrollingContent { get; set; }

        [WireUpResource]
        private ConstraintLayout HeaderContainer { get; set; }

        [WireUpResource]
        private ImageButton HeaderBackButton { get; set; }

        [WireUpResource]
        private TextView HeaderTitle { get; set; }

        [WireUpResource]
        private FrameLayout AgeCheckContainer { get; set; }

        [WireUpResource]
        private ScalingImageButton AgeCheckCompletionButton { get; set; }

        [WireUpResource]
        private FrameLayout CompletionButtonContainer { get; set; }

        [WireUpResource]
        private TextView AgeCheckTitle { get; set; }

        [WireUpResource]
        private ProgressBar ProgressBar { get; set; }

        private void SetupCompletionButtons(bool canCompleteStop)
        {
            SetupCompletionButton(CompletionButton, canCompleteStop);
            SetupCompletionButton(AgeCheckCompletionButton, canCompleteStop);
        }

        /// <summary>
        /// Sets both the enabled state and the text color; the icon is hidden in every state.
        /// </summary>
        private void SetupCompletionButton(ScalingImageButton button, bool canCompleteStop)
        {
            button.Enabled = canCompleteStop;
            var textColor = canCompleteStop ? _buttonTextColor : _buttonTextColorDisabled;
            button.TextView.SetTextColor(textColor);
            button.ImageView.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Uses the fragment Context, so it only works while the fragment is attached.
        /// </summary>
        private ColorStateList? GetColorStateList(int colorId) =>
            ContextCompat.GetColorStateList(Context, colorId);

        /// <summary>
        /// Pads Container by the bottom inset and the header by the status bar height, then
        /// consumes the insets so child views do not apply them again.
        /// </summary>
        public WindowInsets? OnApplyWindowInsets(View? v, WindowInsets? insets)
        {
            var (statusBarHeight, bottomMargin) = Utils.GetSystemInsets(insets);
            Utils.SetBottomPadding(Container, bottomMargin);
            Utils.SetTopPadding(HeaderContainer, statusBarHeight);

            // API 30 and later use the WindowInsets.Consumed constant; older versions consume the
            // system window insets on the given object.
            return Build.VERSION.SdkInt >= BuildVersionCodes.R
                ? WindowInsets.Consumed
                : insets?.ConsumeSystemWindowInsets();
        }

        /// <summary>
        /// When OnCreateView has not run since a restore, ViewModel has not been rebuilt, so the
        /// saved values are copied forward from the restoration bundle.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            if (_restorationBundle is not null)
            {
                outState.PutString(RouteIdKey, _restorationBundle.GetString(RouteIdKey));
                outState.PutString(CompanyIdKey, _restorationBundle.GetString(CompanyIdKey));
                outState.PutString(StopIdKey, _restorationBundle.GetString(StopIdKey));
                outState.PutBoolean(CanCompleteKey, _restorationBundle.GetBoolean(CanCompleteKey));
                outState.PutBoolean(HasAlcoholKey, _restorationBundle.GetBoolean(HasAlcoholKey));
                outState.PutBoolean(IsForDrivingKey, _restorationBundle.GetBoolean(IsForDrivingKey));
            }
            else
            {
                outState.PutString(RouteIdKey, ViewModel.RouteId);
                outState.PutString(CompanyIdKey, ViewModel.CompanyId);
                outState.PutString(StopIdKey, ViewModel.StopId);
                outState.PutBoolean(CanCompleteKey, ViewModel.CanCompleteStop);
                outState.PutBoolean(HasAlcoholKey, ViewModel.HasAlcohol);
                outState.PutBoolean(IsForDrivingKey, ViewModel.IsForDriving);
            }
        }

        /// <summary>
        /// Turns a system back press into the view model's return-to-driving command.
        /// </summary>
        private class BackPressedCallback : OnBackPressedCallback
        {
            private readonly Func<GroupArrivalViewModel> _getViewModel;

            /// <summary>
            /// Constructor for the runtime when Java creates the managed peer; _getViewModel stays
            /// null there, which the null-conditional invoke below allows for.
            /// </summary>
            public BackPressedCallback(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            /// <summary>
            /// Passing true enables the callback, so back presses reach HandleOnBackPressed while
            /// it stays registered.
            /// </summary>
            public BackPressedCallback(Func<GroupArrivalViewModel> getViewModel) : base(true) =>
                _getViewModel = getViewModel;

            public override void HandleOnBackPressed()
            {
                // viewModel is nullable
                var viewModel = _getViewModel?.Invoke();
                // Reads CanExecute once and runs the command on the main thread only if it is
                // true; otherwise the back press does nothing. Errors go to ExceptionService and
                // are replaced by a Unit, so a failing command does not reach the subscriber.
                viewModel?.BackToDrivingCommand
                    .CanExecute
                    .Take(1)
                    .Where(canExecute => canExecute)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .SelectMany(_ => viewModel.BackToDrivingCommand.Execute())
                    .Catch<Unit, Exception>(e =>
                    {
                        viewModel.ExceptionService?.Handle(e);
                        return Observable.Return(Unit.Default);
                    })
                    .Subscribe();
            }
        }
    }
}
