/*
 * Shows the arrival screen for one stop on a route: receiver, address, on-site instructions, the
 * unit list and count, a call button, and a completion button in a plain and an age-check variant.
 * A shared page initializer starts in the constructor. Once it emits, the fragment fills the views
 * from its ArrivalViewModel each time StopParameters becomes non-null and binds the call,
 * complete-stop and back-to-driving commands. Navigation follows what the Navigate stream and the
 * command results emit. The main display values go into the saved-state bundle, and on recreation
 * they are shown at once and used to rebuild the view model.
 */
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Activity;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.View;
using AndroidX.Core.Widget;
using AndroidX.RecyclerView.Widget;
using Courier.Droid.Services.Navigation;
using Courier.Factory.Service.Interfaces;
using Courier.Factory.Interfaces;
using Courier.Resources;
using Courier.ViewModels;
using Courier.ViewModels.RouteItemDetails;
using Courier.ViewModels.Interfaces;
using DynamicData;
using DynamicData.Binding;
using System;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Courier.Models;
using Courier.Models.Navigation;
using EvriNor.Mobile.Core.Extensions;
using EvriNor.Mobile.Core.Initializers;
using EvriNor.Mobile.Core.Initializers.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using EvriNor.Mobile.Core.Views.Interfaces;
using ReactiveUI;
using ReactiveUI.AndroidX;
using Splat;
using AndroidX.Navigation.Fragment;
using AndroidX.Fragment.App;
using Android.Graphics.Drawables;
using Courier.ViewModels.Initializers.Interfaces;
using Courier.Services.StopCompletion.Interfaces;
using Courier.Storage.Interfaces;
using Courier.Services.Interfaces;
using AndroidX.Navigation;

namespace Courier.Droid.Views.RouteItemDetails
{
    /// <summary>
    /// Also listens for window insets on ArrivalRoot so the header and container can be padded
    /// clear of the system bars.
    /// </summary>
    public class ArrivalFragment : ReactiveFragment<ArrivalViewModel>, IPageView<ArrivalViewModel>, View.IOnApplyWindowInsetsListener
    {
        /// <summary>
        /// Shared-element transitions match views by this name, and OnCreateView sets it on
        /// ArrivalRoot so the enter and return transitions can find that view.
        /// </summary>
        public const string RootTransitionName = "ArrivalRoot";

        /// <summary>
        /// Passed to CanScrollVertically: -1 asks whether there is content above the current
        /// position, and 1 asks whether there is content below it.
        /// </summary>
        private const int ScrollDirectionUp = -1;
        private const int ScrollDirectionDown = 1;

        /// <summary>
        /// Keys for the saved-state bundle. OnSaveInstanceState writes every one of them, and
        /// OnCreateView reads them back when the fragment is recreated.
        /// </summary>
        private const string CompanyIdKey = "CompanyIdKey";
        private const string RouteIdKey = "RouteIdKey";
        private const string StopIdKey = "StopIdKey";
        private const string ReceiverNameKey = "ReceiverNameKey";
        private const string AddressKey = "AddressKey";
        private const string AssignmentTypeKey = "AssignmentTypeKey";
        private const string OnSiteInstructionsKey = "OnSiteInstructionsKey";
        private const string ButtonTextKey = "ButtonTextKey";
        private const string HasSurveyKey = "HasSurveyKey";
        private const string IsForDrivingKey = "IsForDrivingKey";
        private const string CanCompleteKey = "CanCompleteKey";
        private const string HasAlcoholKey = "HasAlcoholKey";

        /// <summary>
        /// A single shared run of the page initializer. Every later Subscribe in this class waits
        /// on it before it touches the view model.
        /// </summary>
        private readonly IObservable<Unit> _creation;

        /// <summary>
        /// Text and icon tints for the enabled and disabled completion buttons. They are resolved
        /// once per view in OnCreateView, before SetupCompletionButton first uses them.
        /// </summary>
        private ColorStateList _buttonTextColor;
        private ColorStateList _buttonTextColorDisabled;

        /// <summary>
        /// Holds the subscriptions that live as long as the view, including the WhenActivated
        /// registration. OnDestroyView disposes it.
        /// </summary>
        private CompositeDisposable _subscriptions;
        /// <summary>
        /// The bundle from the last recreation. It stays non-null only until OnCreateView has used
        /// it, so OnSaveInstanceState can pass the saved values on while no view model exists yet.
        /// </summary>
        private Bundle _restorationBundle;

        public ArrivalFragment()
        {
            // PublishLast lets each subscriber share one InitAsync run and still receive its last
            // value if it subscribes after that run has ended.
            _creation = Locator.Current
                .GetService<IPageViewInitializer>()
                .InitAsync(this, RxApp.TaskpoolScheduler)
                .PublishLast()
                .PermanentConnect();
        }

        public ILoggingService LoggingService { get; set; }

        [WireUpResource]
        FrameLayout Container { get; set; }

        [WireUpResource]
        LinearLayout ArrivalRoot { get; set; }

        [WireUpResource]
        TextView ReceiverName { get; set; }

        [WireUpResource]
        TextView AddressText { get; set; }

        [WireUpResource]
        ImageButton CallButton { get; set; }

        [WireUpResource]
        NestedScrollView ScrollingContent { get; set; }

        [WireUpResource]
        View ArrivalTopScrollShadow { get; set; }

        [WireUpResource]
        View ArrivalBottomScrollShadow { get; set; }

        [WireUpResource]
        ScalingImageButton CompletionButton { get; set; }

        [WireUpResource]
        TextView UnitsTitle { get; set; }

        [WireUpResource]
        TextView UnitsCounter { get; set; }

        [WireUpResource]
        View UnitsCounterSeparator { get; set; }

        [WireUpResource]
        RecyclerView UnitsRecycler { get; set; }

        [WireUpResource]
        ConstraintLayout HeaderContainer { get; set; }

        [WireUpResource]
        ImageButton HeaderBackButton { get; set; }

        [WireUpResource]
        TextView HeaderTitle { get; set; }

        [WireUpResource]
        TextView OnSiteInstructions { get; set; }

        [WireUpResource]
        FrameLayout AgeCheckContainer { get; set; }

        [WireUpResource]
        ScalingImageButton AgeCheckCompletionButton { get; set; }

        [WireUpResource]
        FrameLayout CompletionButtonContainer { get; set; }

        [WireUpResource]
        LinearLayout ScrollViewContent { get; set; }

        [WireUpResource]
        TextView AgeCheckTitle { get; set; }

        [WireUpResource]
        ProgressBar ProgressBar { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The enter and return transitions animate the shared element named by
            // RootTransitionName.
            SharedElementEnterTransition = new Transition.EnterArrivalTransition();
            SharedElementReturnTransition = new Transition.ReturnArrivalTransition();

            // The bundle is kept rather than read here because the views it fills do not exist
            // until OnCreateView.
            if (savedInstanceState != null)
            {
                _restorationBundle = savedInstanceState;
            }

            // Registering with this fragment as lifecycle owner ties the callback to the
            // fragment's lifecycle. The lambda reads ViewModel at press time because ViewModel is
            // only assigned later, in OnCreateView.
            RequireActivity().OnBackPressedDispatcher.AddCallback(this, new BackPressedCallback(() => ViewModel));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_arrival, container, attachToRoot: false);
            // With ExplicitOptIn, only properties marked [WireUpResource] are looked up, each by
            // the resource id matching its name. The code below assumes all of them are in the
            // layout.
            this.WireUpControls(view, ReactiveUI.ControlFetcherMixin.ResolveStrategy.ExplicitOptIn);

            ArrivalRoot.SetOnApplyWindowInsetsListener(this);
            ViewCompat.SetTransitionName(ArrivalRoot, RootTransitionName);

            // These must be resolved before any SetupCompletionButton call, because that method
            // applies one of the two as the button colours.
            _buttonTextColor = GetColorStateList(Resource.Color.black_primary_say);
            _buttonTextColorDisabled = GetColorStateList(Resource.Color.black_tertiary_btns);

            StyleCompletionButton();

            HeaderTitle.Text = AppResources.ArrivalTitle;
            UnitsRecycler.SetLayoutManager(new LinearLayoutManager(Context));
            // Nested scrolling is turned off so the list moves with the surrounding
            // NestedScrollView instead of scrolling on its own.
            UnitsRecycler.NestedScrollingEnabled = false;
            AgeCheckTitle.Text = AppResources.ArrivalAgeCheckTitle;

            // On recreation, the view model is rebuilt from the saved ids, and the views are
            // filled right away from the saved values so the screen is not blank while the new
            // view model loads.
            if (savedInstanceState != null)
            {
                var isForDriving = savedInstanceState.GetBoolean(IsForDrivingKey);

                ViewModel = new ArrivalViewModel(
                    savedInstanceState.GetString(RouteIdKey),
                    savedInstanceState.GetString(CompanyIdKey),
                    savedInstanceState.GetString(StopIdKey),
                    isForDriving);

                SetReceiverName(savedInstanceState.GetString(ReceiverNameKey));
                AddressText.Text = savedInstanceState.GetString(AddressKey);
                UnitsTitle.Text = savedInstanceState.GetString(AssignmentTypeKey);
                Utils.SetLocationInstructions(OnSiteInstructions, savedInstanceState.GetString(OnSiteInstructionsKey));
                StyleCompletionButtonText(savedInstanceState.GetString(ButtonTextKey));

                var canComplete = savedInstanceState.GetBoolean(CanCompleteKey);
                var hasSurvey = savedInstanceState.GetBoolean(HasSurveyKey);

                SetupCompletionButton(CompletionButton, canComplete);
                SetupCompletionButton(AgeCheckCompletionButton, canComplete);
                SetupCompletionButtonImage(CompletionButton, hasSurvey, isForDriving);
                SetupCompletionButtonImage(AgeCheckCompletionButton, hasSurvey, isForDriving);
                // SetAgeCheck decides which of the two completion buttons is visible. Both buttons
                // were given the same state above, so whichever one shows is correct.
                SetAgeCheck(savedInstanceState.GetBoolean(HasAlcoholKey));

                // Clearing the bundle makes later OnSaveInstanceState calls read from the live
                // view model instead of these older values.
                _restorationBundle = null;
            }
            else
            {
                // On a fresh start, the ids and the driving flag come from the navigation
                // arguments.
                var args = Arguments.GetArrivalArgs();

                ViewModel = new ArrivalViewModel(
                    args.RouteId,
                    args.CompanyId,
                    args.StopId,
                    args.IsForDriving);
            }

            _subscriptions = new CompositeDisposable();

            _creation.ObserveOn(RxApp.TaskpoolScheduler).Subscribe().DisposeWith(_subscriptions);

            // Scrolling and layout changes can both change whether there is content above or
            // below, so either one recomputes the edge shadows.
            ScrollingContent.Events().ScrollChange
                .Select(_ => Unit.Default)
                .Merge(ScrollingContent.Events().LayoutChange.Select(_ => Unit.Default))
                .Do(_ => UpdateScrollShadows())
                .Subscribe()
                .DisposeWith(_subscriptions);

            // This is subscribed outside WhenActivated, so a back-to-driving result navigates up
            // as long as the view exists, even while the view is inactive.
            this
                .WhenAnyObservable(x => x.ViewModel.BackToDrivingCommand)
                .Do(_ => View.FindNavController().NavigateUp())
                .Subscribe()
                .DisposeWith(_subscriptions);

            // Everything registered on disposables ends at deactivation. The registration itself
            // is disposed together with the view.
            this.WhenActivated(disposables =>
            {
                // Values from Navigate are handled on the main thread. NavigateBack goes up one
                // level, route item details opens that screen, and any other value is ignored.
                ViewModel.Navigate
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Do(args =>
                        {
                            switch (args)
                            {
                                case NavigateBack _:
                                    View.FindNavController().NavigateUp();
                                    break;
                                case RouteItemDetailsArgs routeItemDetailsArgs:
                                    View.FindNavController().NavigateToRouteItemDetails(routeItemDetailsArgs);
                                    break;
                            }
                        })
                    .Subscribe()
                    .DisposeWith(disposables);

                // The first stage runs after the initializer emits and sets up subscriptions on
                // the value stream. The second stage is moved to the main thread because it binds
                // commands to views.
                _creation
                    .ObserveOn(RxApp.TaskpoolScheduler)
                    .Do(_ =>
                        {
                            // Each non-null StopParameters repaints the whole screen. Null values
                            // are skipped, so the progress bar stays up until real data arrives.
                            this
                                .WhenAnyValue(x => x.ViewModel.StopParameters)
                                .Where(parameters => parameters != null)
                                .ObserveOn(RxApp.MainThreadScheduler)
                                .Do(parameters =>
                                    {
                                        ScrollingContent.Visibility = ViewStates.Visible;
                                        ProgressBar.Visibility = ViewStates.Gone;
                                        // The view is scrolled back to the top so new stop data
                                        // starts at its first line. The shadows are then
                                        // recomputed for that position.
                                        ScrollingContent.ScrollTo(0, 0);
                                        UpdateScrollShadows();
                                        SetAgeCheck(ViewModel.HasAlcohol);
                                        UnitsTitle.Text = ViewModel.AssignmentTypeText;
                                        SetReceiverName(ViewModel.ReceiverName);
                                        SetOnSiteInstructions(ViewModel.OnSiteInstructions);
                                        StyleCompletionButtonText(ViewModel.CompleteStopText);
                                        AddressText.Text = parameters.Address;
                                        SetupCompletionButtonImage(CompletionButton, ViewModel.HasSurvey, parameters.IsForDriving);
                                        SetupCompletionButtonImage(AgeCheckCompletionButton, ViewModel.HasSurvey, parameters.IsForDriving);
                                        SetupCompletionButton(CompletionButton, ViewModel.CanCompleteStop);
                                        SetupCompletionButton(AgeCheckCompletionButton, ViewModel.CanCompleteStop);

                                        // Skip(1) drops the current value, which was just applied
                                        // above, so only later changes re-enable or disable the
                                        // buttons.
                                        this
                                            .WhenAnyValue(x => x.ViewModel.CanCompleteStop)
                                            .Skip(1)
                                            .ObserveOn(RxApp.MainThreadScheduler)
                                            .Do(canComplete =>
                                            {
                                                SetupCompletionButton(CompletionButton, canComplete);
                                                SetupCompletionButton(AgeCheckCompletionButton, canComplete);
                                            })
                                            .Subscribe()
                                            .DisposeWith(disposables);

                                        // While the view model is going back to driving, the
                                        // progress bar is shown again over the loaded content.
                                        this
                                            .WhenAnyValue(x => x.ViewModel.BackingToDriving)
                                            .ObserveOn(RxApp.MainThreadScheduler)
                                            .Do(backing => ProgressBar.Visibility = backing ? ViewStates.Visible : ViewStates.Gone)
                                            .Subscribe()
                                            .DisposeWith(disposables);
                                    })
                                .Subscribe()
                                .DisposeWith(disposables);

                            // Switch drops the unit stream of a view model that has been replaced.
                            // StartWithEmpty sends an empty list first, so the recycler starts
                            // hidden. Each DynamicData change produces a full snapshot, which is
                            // copied into a new collection and given a new adapter.
                            this
                                .WhenAnyValue(x => x.ViewModel)
                                .Where(viewModel => viewModel != null)
                                .Select(viewModel => viewModel.UnitViewModels.ToCollection().StartWithEmpty())
                                .Switch()
                                .Select(units => new ObservableCollection<UnitViewModel>(units))
                                .ObserveOn(RxApp.MainThreadScheduler)
                                .Do(units =>
                                    {
                                        UnitsRecycler.Visibility = units.Count > 0 ? ViewStates.Visible : ViewStates.Gone;
                                        UnitsRecycler.SetAdapter(new UnitsAdapter(units));
                                    })
                                .Subscribe()
                                .DisposeWith(disposables);

                            // StartWith(0) keeps the counter and separator hidden until the first
                            // count arrives. For example, a count of 3 shows the counter, filled
                            // in through ArrivalUnitsCountFormat, together with the separator.
                            this
                                .WhenAnyObservable(x => x.ViewModel.UnitsCount)
                                .StartWith(0)
                                .ObserveOn(RxApp.MainThreadScheduler)
                                .Do(items =>
                                    {
                                        if (items > 0)
                                        {
                                            UnitsCounter.Text = string.Format(AppResources.ArrivalUnitsCountFormat, items);
                                            UnitsCounter.Visibility = ViewStates.Visible;
                                            UnitsCounterSeparator.Visibility = ViewStates.Visible;
                                        } else {
                                            UnitsCounter.Visibility = ViewStates.Gone;
                                            UnitsCounterSeparator.Visibility = ViewStates.Gone;
                                        }
                                    })
                                .Subscribe()
                                .DisposeWith(disposables);
                        })
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Do(_ =>
                        {
                            // The call button is shown only when the phone number has at least one
                            // non-whitespace character. Null, empty and blank numbers hide it.
                            this
                                .WhenAnyValue(x => x.ViewModel.PhoneNumber)
                                .Select(phoneNumber => !string.IsNullOrWhiteSpace(phoneNumber))
                                .ObserveOn(RxApp.MainThreadScheduler)
                                .Do(canCall => CallButton.Visibility = canCall ? ViewStates.Visible : ViewStates.Gone)
                                .Subscribe()
                                .DisposeWith(disposables);

                            this
                                .BindCommand(ViewModel, x => x.CallCommand, x => x.CallButton)
                                .DisposeWith(disposables);

                            // The complete-stop result chooses the next screen. A survey opens the
                            // survey, route item details opens that screen, and NavigateBack pops
                            // the back stack up to and including ArrivalFragment rather than going
                            // up a single level.
                            this
                                .WhenAnyObservable(x => x.ViewModel.CompleteStopCommand)
                                .Do(args =>
                                {
                                    switch (args)
                                    {
                                        case SurveyArgs surveyArgs:
                                            View.FindNavController().NavigateToSurvey(surveyArgs);
                                            break;
                                        case NavigateBack _:
                                            View.FindNavController().PopBackStack(Resource.Id.ArrivalFragment, true);
                                            break;
                                        case RouteItemDetailsArgs routeItemDetailsArgs:
                                            View.FindNavController().NavigateToRouteItemDetails(routeItemDetailsArgs);
                                            break;
                                    }
                                })
                                .Subscribe()
                                .DisposeWith(disposables);

                            // Both completion buttons run the same command. Only one of them is
                            // visible at a time, depending on SetAgeCheck.
                            this
                                .BindCommand(ViewModel, x => x.CompleteStopCommand, x => x.CompletionButton.Button)
                                .DisposeWith(disposables);

                            this
                                .BindCommand(ViewModel, x => x.CompleteStopCommand, x => x.AgeCheckCompletionButton.Button)
                                .DisposeWith(disposables);

                            this
                                .BindCommand(ViewModel, x => x.BackToDrivingCommand, x => x.HeaderBackButton)
                                .DisposeWith(disposables);
                        })
                    .Subscribe()
                    .DisposeWith(disposables);
            })
            .DisposeWith(_subscriptions);

            return view;
        }

        public override void OnDestroyView()
        {
            // Disposing the field removes both the subscriptions scoped to the view and the
            // WhenActivated registration. The field is set to null so a second call does nothing.
            _subscriptions?.Dispose();
            _subscriptions = null;

            // A bitmap background is released when the view goes away. Recycle frees the bitmap's
            // pixels, so it must not be drawn after this.
            if (ArrivalRoot?.Background is BitmapDrawable background)
            {
                View.Background = null;
                background.Bitmap?.Recycle();
            }

            base.OnDestroyView();
        }

        /// <summary>
        /// Both completion buttons get the same styling so they look alike whichever one is
        /// visible.
        /// </summary>
        private void StyleCompletionButton()
        {
            StyleCompletionButton(CompletionButton);
            StyleCompletionButton(AgeCheckCompletionButton);
        }

        private void StyleCompletionButton(ScalingImageButton button)
        {
            // The icon is turned upside down, and white is its first tint. SetupCompletionButton
            // later replaces that tint with the enabled or disabled text colour.
            button.ImageView.Rotation = 180;
            button.ImageView.ImageTintList = GetColorStateList(Resource.Color.white_say);
        }

        private void StyleCompletionButtonText(string text)
        {
            StyleCompletionButtonText(CompletionButton, text);
            StyleCompletionButtonText(AgeCheckCompletionButton, text);
        }

        private void StyleCompletionButtonText(ScalingImageButton button, string text)
        {
            button.TextView.Text = text;
        }

        /// <summary>
        /// With alcohol, the plain button is hidden and the age-check container is shown. Without
        /// it, the container is made Invisible rather than Gone, so it keeps taking part in layout.
        /// </summary>
        private void SetAgeCheck(bool hasAlcohol)
        {
            CompletionButtonContainer.Visibility = hasAlcohol ? ViewStates.Gone : ViewStates.Visible;
            AgeCheckContainer.Visibility = hasAlcohol ? ViewStates.Visible : ViewStates.Invisible;
            // With alcohol, the bottom padding equals the age-check container's current height so
            // the last content can be scrolled above that container. Otherwise the padding is 0.
            // The top padding is always reset to 0.
            ScrollViewContent.SetPadding(
                ScrollViewContent.PaddingLeft,
                0,
                ScrollViewContent.PaddingRight,
                hasAlcohol ? AgeCheckContainer.Height : 0);
        }
            

        /// <summary>
        /// A shadow is shown only on an edge that has more content beyond it. At the top of long
        /// content, for example, only the bottom shadow is visible.
        /// </summary>
        private void UpdateScrollShadows()
        {
            ArrivalTopScrollShadow.Visibility = ScrollingContent.CanScrollVertically(ScrollDirectionUp) ? ViewStates.Visible : ViewStates.Gone;
            ArrivalBottomScrollShadow.Visibility = ScrollingContent.CanScrollVertically(ScrollDirectionDown) ? ViewStates.Visible : ViewStates.Gone;
        }

        private void SetReceiverName(string receiverName)
        {
            // Null, empty or whitespace-only names hide the field instead of showing a blank line.
            if (string.IsNullOrWhiteSpace(receiverName))
            {
                ReceiverName.Visibility = ViewStates.Gone;
                return;
            }

            ReceiverName.Visibility = ViewStates.Visible;
            ReceiverName.Text = receiverName;
        }

        /// <summary>
        /// The enabled state and the colours change together, so a disabled button also looks
        /// disabled. Its text and icon use the tertiary colour.
        /// </summary>
        private void SetupCompletionButton(ScalingImageButton button, bool canCompleteStop)
        {
            button.Enabled = canCompleteStop;
            var textColor = canCompleteStop
                ? _buttonTextColor
                : _buttonTextColorDisabled;
            button.TextView.SetTextColor(textColor);
            button.ImageView.ImageTintList = textColor;
        }

        private void SetupCompletionButtonImage(ScalingImageButton button, bool hasSurvey, bool isForDriving)
        {
            // The icon shows only when there is no survey and the stop is for driving. Any other
            // combination hides it. Both operands are plain bools, so the non-short-circuit &
            // gives the same result as &&.
            button.ImageView.Visibility = !hasSurvey & isForDriving ? ViewStates.Visible : ViewStates.Gone;
        }

        private ColorStateList GetColorStateList(int colorId)
        {
            return ContextCompat.GetColorStateList(Context, colorId);
        }

        private void SetOnSiteInstructions(string onSiteInstructions)
        {
            Utils.SetLocationInstructions(OnSiteInstructions, onSiteInstructions);
        }

        public WindowInsets OnApplyWindowInsets(View v, WindowInsets insets)
        {
            // The top system inset pads the header and the bottom inset pads the container, so
            // neither sits under the system bars.
            var (marginTop, marginBottom) = Utils.GetSystemInsets(insets);

            Utils.SetBottomPadding(Container, marginBottom);
            Utils.SetTopPadding(HeaderContainer, marginTop);

            // On API 30 and above, the Consumed constant is returned. Older versions use the
            // deprecated per-instance consume call. Either way, views further down do not apply
            // these insets again.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 30)
            {
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'WindowInsets.Consumed' is unsupported on: 'android' 30.0 and later
                return WindowInsets.Consumed;
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'WindowInsets.Consumed' is unsupported on: 'android' 30.0 and later
            }

#pragma warning disable CS0618 // Type or member is obsolete
            return insets?.ConsumeSystemWindowInsets();
#pragma warning restore CS0618 // Type or member is obsolete
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // If the fragment is saved again before OnCreateView has run, there is no view model,
            // so the previously restored values are copied through unchanged.
            if (_restorationBundle is not null)
            {
                outState.PutString(RouteIdKey, _restorationBundle.GetString(RouteIdKey));
                outState.PutString(CompanyIdKey, _restorationBundle.GetString(CompanyIdKey));
                outState.PutString(StopIdKey, _restorationBundle.GetString(StopIdKey));
                outState.PutString(ReceiverNameKey, _restorationBundle.GetString(ReceiverNameKey));
                outState.PutString(AddressKey, _restorationBundle.GetString(AddressKey));
                outState.PutString(AssignmentTypeKey, _restorationBundle.GetString(AssignmentTypeKey));
                outState.PutString(OnSiteInstructionsKey, _restorationBundle.GetString(OnSiteInstructionsKey));
                outState.PutString(ButtonTextKey, _restorationBundle.GetString(ButtonTextKey));
                outState.PutBoolean(HasSurveyKey, _restorationBundle.GetBoolean(HasSurveyKey));
                outState.PutBoolean(IsForDrivingKey, _restorationBundle.GetBoolean(IsForDrivingKey));
                outState.PutBoolean(CanCompleteKey, _restorationBundle.GetBoolean(CanCompleteKey));
                outState.PutBoolean(HasAlcoholKey, _restorationBundle.GetBoolean(HasAlcoholKey));
            } else {
                outState.PutString(RouteIdKey, ViewModel.RouteId);
                outState.PutString(CompanyIdKey, ViewModel.CompanyId);
                outState.PutString(StopIdKey, ViewModel.StopId);
                outState.PutString(ReceiverNameKey, ViewModel.ReceiverName);
                // StopParameters can still be null before loading, so the address is saved as null
                // in that case.
                outState.PutString(AddressKey, ViewModel.StopParameters?.Address);
                outState.PutString(AssignmentTypeKey, ViewModel.AssignmentTypeText);
                outState.PutString(OnSiteInstructionsKey, ViewModel.OnSiteInstructions);
                outState.PutString(ButtonTextKey, ViewModel.CompleteStopText);
                outState.PutBoolean(HasSurveyKey, ViewModel.HasSurvey);
                outState.PutBoolean(IsForDrivingKey, ViewModel.IsForDriving);
                outState.PutBoolean(CanCompleteKey, ViewModel.CanCompleteStop);
                outState.PutBoolean(HasAlcoholKey, ViewModel.HasAlcohol);
            }
        }

        /// <summary>
        /// This callback is created enabled, so while the fragment's lifecycle allows it, it takes
        /// every back press instead of the default back behaviour.
        /// </summary>
        private class BackPressedCallback : OnBackPressedCallback
        {
            private readonly Func<ArrivalViewModel> _getViewModel;

            /// <summary>
            /// The Android runtime uses this constructor when it has to wrap an existing Java
            /// instance of this callback.
            /// </summary>
            public BackPressedCallback(nint javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public BackPressedCallback(Func<ArrivalViewModel> getViewModel)
                : base(true)
            {
                _getViewModel = getViewModel;
            }

            public override void HandleOnBackPressed()
            {
                // Before OnCreateView has set a view model, the back press is consumed and nothing
                // happens.
                if (_getViewModel?.Invoke() is not { } viewModel)
                    return;

                // CanExecute is read once. The command runs on the main thread only if it is
                // currently allowed. Otherwise the press is swallowed.
                viewModel.BackToDrivingCommand.CanExecute
                    .Take(1)
                    .Where(canExecute => canExecute)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .SelectMany(_ => viewModel.BackToDrivingCommand.Execute())
                    .Catch<Unit, Exception>(e =>
                        {
                            // An error is handed to the exception service and replaced with a
                            // single Unit, so the subscription ends without throwing.
                            viewModel!.ExceptionService?.Handle(e);
                            return Observable.Return(Unit.Default);
                        })
                    .Subscribe();
            }
        }
    }
}
