/*
 * Shows the details of one route stop: title, address, ETA window, on-route instructions, and
 * buttons to call, navigate, arrive, complete and change the survey. Init inflates the layout,
 * wires the marked controls, and then builds Rx subscriptions and command bindings, all owned by
 * _disposables. The first StopParameters value fills the static data, makes Root visible and
 * starts nested subscriptions for later changes. Save writes the shown state to a Bundle, from a
 * restoration bundle or from the ViewModel, and Restore redraws from such a Bundle without needing
 * a ViewModel. Dispose releases every subscription.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Courier.Droid.Views;
using Courier.Models;
using Courier.Resources;
using Courier.ViewModels.RouteItemDetails;
using Newtonsoft.Json;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;

namespace Courier.Droid.Views.RouteItemDetails
{
    /// <summary>
    /// A frame layout bound to a StopDetailsViewModel through ReactiveUI; the view-model is set
    /// from outside through ViewModel.
    /// </summary>
    public class StopDetailsView : ReactiveFrameLayout, IViewFor<StopDetailsViewModel>
    {
        #region Constants

        /// <summary>
        /// Bundle keys shared by Save and Restore; each key's value is its own constant name, so
        /// Save and Restore must use the same constants.
        /// </summary>
        private const string EtaKey = nameof(EtaKey);

        private const string AfterKey = nameof(AfterKey);

        private const string BeforeKey = nameof(BeforeKey);

        private const string TitleTextKey = nameof(TitleTextKey);

        private const string AddressKey = nameof(AddressKey);

        private const string OnRouteInstructionsKey = nameof(OnRouteInstructionsKey);

        private const string CanArriveKey = nameof(CanArriveKey);

        private const string CanCompleteKey = nameof(CanCompleteKey);

        private const string CanChangeSurveyKey = nameof(CanChangeSurveyKey);

        private const string IsNextKey = nameof(IsNextKey);

        private const string IsLastKey = nameof(IsLastKey);

        private const string CompletedKey = nameof(CompletedKey);

        private const string HasSurveyKey = nameof(HasSurveyKey);

        #endregion

        #region Fields

        /// <summary>
        /// Loaded once in Init, before any subscription can call SetupArrivalCompletionButton,
        /// which picks one of these two lists by canExecute.
        /// </summary>
        private ColorStateList _buttonTextColor;

        private ColorStateList _buttonTextColorDisabled;
        /// <summary>
        /// Holds every subscription and command binding made in Init, including the nested ones
        /// added later inside the first StopParameters callback; it stays null when the JNI
        /// constructor is used.
        /// </summary>
        private CompositeDisposable _disposables;

        #endregion

        #region Properties

        /// <summary>
        /// Forwards the non-generic interface to the typed property; setting any non-null object
        /// that is not a StopDetailsViewModel throws InvalidCastException.
        /// </summary>
        object? IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (StopDetailsViewModel?)value;
        }

        /// <summary>
        /// The Reactive weaving raises change notifications, so the WhenAnyValue and
        /// WhenAnyObservable chains rooted at ViewModel follow a replaced view-model.
        /// </summary>
        [Reactive]
        public StopDetailsViewModel? ViewModel { get; set; }

        /// <summary>
        /// Filled by WireUpControls in Init; with ExplicitOptIn only properties carrying this
        /// attribute are looked up in the inflated layout.
        /// </summary>
        [WireUpResource]
        private LinearLayout Root { get; set; }

        [WireUpResource]
        private ScrollView ScrollView { get; set; }

        [WireUpResource]
        private TextView TitleText { get; set; }

        [WireUpResource]
        private TextView AddressText { get; set; }

        [WireUpResource]
        private ImageButton CallButton { get; set; }

        [WireUpResource]
        private EtaView EtaView { get; set; }

        [WireUpResource]
        private ScalingRoundedButton NavigationButton { get; set; }

        [WireUpResource]
        private TextView OnRouteInstructions { get; set; }

        [WireUpResource]
        private View StopDetailsTopScrollShadow { get; set; }

        [WireUpResource]
        private View StopDetailsBottomScrollShadow { get; set; }

        [WireUpResource]
        private ScalingImageButton ArrivalButton { get; set; }

        [WireUpResource]
        private ScalingImageButton CompletionButton { get; set; }

        [WireUpResource]
        private ScalingImageButton SurveyChangeButton { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// The JNI handle constructor does not call Init, so with it the layout is not inflated and
        /// the wired controls stay null.
        /// </summary>
        protected StopDetailsView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Each public constructor runs Init after the base constructor, so controls and
        /// subscriptions exist as soon as construction ends.
        /// </summary>
        public StopDetailsView(Context context) : base(context)
        {
            Init(context);
        }

        public StopDetailsView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context);
        }

        public StopDetailsView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(context);
        }

        public StopDetailsView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(
            context,
            attrs,
            defStyleAttr,
            defStyleRes)
        {
            Init(context);
        }

        #endregion

        #region Init

        /// <summary>
        /// The order matters: the layout must be inflated before WireUpControls can find the
        /// controls, and the colour lists must be loaded before any CanExecute subscription styles
        /// a button.
        /// </summary>
        private void Init(Context context)
        {
            // ReSharper disable once PossiblyImpureMethodCallOnReadonlyVariable
            Inflate(context, Resource.Layout.stop_details_view, this);
            this.WireUpControls(ControlFetcherMixin.ResolveStrategy.ExplicitOptIn);

            _buttonTextColor = GetColorStateList(Resource.Color.stopDetailsActionButtonTextColor);
            _buttonTextColorDisabled = GetColorStateList(Resource.Color.stopDetailsActionButtonTextColorDisabled);
            
            // Fixed labels; the completion button always gets the text meant for the last stop,
            // since SetCompletionButtonVisibility shows it only when isLast is true.
            NavigationButton.Text.Text = AppResources.NavigationButtonTitle;

            ArrivalButton.TextView.Text = AppResources.DrivingArrivalButtonText;

            CompletionButton.TextView.Text = AppResources.StopDetailsCompleteStopButtonTextLast;

            _disposables = new CompositeDisposable();

            // Both scrolling and layout changes recompute the shadows; layout changes cover
            // content that grows or shrinks without any scroll.
            ScrollView.Events().ScrollChange.Select(_ => Unit.Default)
                .Merge(ScrollView.Events().LayoutChange.Select(_ => Unit.Default))
                .Do(_ => UpdateScrollShadows())
                .Subscribe()
                .DisposeWith(_disposables);

            // Take(1) makes the first StopParameters value run the one-time setup below; the
            // nested subscriptions use Skip(1) because their current values are applied directly
            // right before they subscribe.
            this.WhenAnyValue(x => x.ViewModel.StopParameters)
                .Take(1)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(parameters =>
                {
                    // IsForDriving is read only when parameters arrive; a change to IsForDriving
                    // alone does not refresh the image visibility.
                    InitializeStaticData(parameters, ViewModel.IsForDriving);
                    Root.Visibility = ViewStates.Visible;

                    // Later parameter changes refresh the static data, but null parameters are
                    // dropped so the shown data stays as it was.
                    this.WhenAnyValue(x => x.ViewModel.StopParameters)
                        .Skip(1)
                        .Where(p => p != null)
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .Subscribe(p => { InitializeStaticData(p, ViewModel.IsForDriving); })
                        .DisposeWith(_disposables);

                    // The current Completed value is applied at once, and the subscription skips
                    // its first emission so the same value is not applied twice.
                    EtaView.Completed = ViewModel.Completed;
                    this.WhenAnyValue(x => x.ViewModel.Completed)
                        .Skip(1)
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .Do(completed => EtaView.Completed = completed)
                        .Subscribe()
                        .DisposeWith(_disposables);

                    // For example, completed=false and isLast=true hides arrival, shows completion
                    // and hides the survey button; completed=true hides both arrival and
                    // completion and shows the survey button.
                    var completed = ViewModel.Completed;
                    var isLast = parameters.IsLast;
                    SetArrivalButtonVisibility(completed, isLast);
                    SetCompletionButtonVisibility(completed, isLast);
                    SetSurveyButtonVisibility(completed);

                    // Re-evaluates all three button visibilities whenever either IsLast or
                    // Completed changes.
                    this.WhenAnyValue(x => x.ViewModel.StopParameters.IsLast, x => x.ViewModel.Completed)
                        .Skip(1)
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .Do(pair =>
                        {
                            // The tuple is (IsLast, Completed), in the order of the selectors
                            // above, and it is deconstructed in that same order.
                            var (isLast, completed) = pair;
                            SetArrivalButtonVisibility(completed, isLast);
                            SetCompletionButtonVisibility(completed, isLast);
                            SetSurveyButtonVisibility(completed);
                        })
                        .Subscribe()
                        .DisposeWith(_disposables);
                })
                .DisposeWith(_disposables);

            // WhenAnyObservable switches to the CanExecute stream of whichever ViewModel is
            // current, so the enabled state and colours follow a replaced view-model.
            this.WhenAnyObservable(x => x.ViewModel.CompleteStopCommand.CanExecute)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do((canExecute) =>
                {
                    SetupArrivalCompletionButton(CompletionButton, canExecute);
                })
                .Subscribe()
                .DisposeWith(_disposables);

            // Same styling for the arrival button, driven by ArrivalCommand.CanExecute.
            this.WhenAnyObservable(x => x.ViewModel!.ArrivalCommand.CanExecute)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do((canExecute) =>
                {
                    SetupArrivalCompletionButton(ArrivalButton, canExecute);
                })
                .Subscribe()
                .DisposeWith(_disposables);

            // Enabling the survey change button is left to RouteItemUtils instead of
            // SetupArrivalCompletionButton.
            this.WhenAnyObservable(x => x.ViewModel.ChangeSurveyCommand.CanExecute)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(canChange =>
                {
                    RouteItemUtils.EnableSurveyChangeButton(SurveyChangeButton, canChange);
                })
                .Subscribe()
                .DisposeWith(_disposables);

            // When a different stop id appears, the scroll resets to the top and the shadows are
            // recomputed; DistinctUntilChanged keeps a re-emitted same id from resetting the
            // scroll.
            this.WhenAnyValue(x => x.ViewModel!.StopParameters.Id)
                .Where(stopId => stopId != null)
                .DistinctUntilChanged()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(_ =>
                {
                    ScrollView?.ScrollTo(0, 0);
                    UpdateScrollShadows();
                })
                .Subscribe()
                .DisposeWith(_disposables);

            // Connects button clicks to view-model commands; the scaling buttons bind through
            // their inner Button, not the wrapper view.
            this.BindCommand(ViewModel, x => x.CallCommand, x => x.CallButton)
                .DisposeWith(_disposables);

            this.BindCommand(ViewModel, x => x.ArrivalCommand, x => x.ArrivalButton.Button)
                .DisposeWith(_disposables);

            this.BindCommand(ViewModel, x => x.CompleteStopCommand, x => x.CompletionButton.Button)
                .DisposeWith(_disposables);

            this.BindCommand(ViewModel, x => x.ChangeSurveyCommand, x => x.SurveyChangeButton.Button)
                .DisposeWith(_disposables);

            this.BindCommand(ViewModel, x => x.NavigateCommand, x => x.NavigationButton.Button)
                .DisposeWith(_disposables);
        }

        #endregion

        #region Lifecycle

        /// <summary>
        /// Redraws from a Bundle written by Save; if TitleTextKey is missing, nothing is restored.
        /// isForDriving is passed in because Save does not store it.
        /// </summary>
        public void Restore(Bundle savedInstanceState, bool isForDriving)
        {
            if (!savedInstanceState.ContainsKey(TitleTextKey))
            {
                return;
            }

            // The ETA values are JSON strings written by Save; a missing key gives null, and the
            // matching EtaView value is then left unchanged.
            var etaKey = savedInstanceState.GetString(EtaKey);
            if (etaKey != null)
            {
                EtaView.EtaUtc = JsonConvert.DeserializeObject<DateTimeOffset>(etaKey);
            }

            var afterKey = savedInstanceState.GetString(AfterKey);
            if (afterKey != null)
            {
                EtaView.AfterUtc = JsonConvert.DeserializeObject<DateTimeOffset>(afterKey);
            }

            var beforeKey = savedInstanceState.GetString(BeforeKey);
            if (beforeKey != null)
            {
                EtaView.BeforeUtc = JsonConvert.DeserializeObject<DateTimeOffset>(beforeKey);
            }

            SetTitleText(savedInstanceState.GetString(TitleTextKey));
            SetAddress(savedInstanceState.GetString(AddressKey));
            SetOnRouteInstructions(savedInstanceState.GetString(OnRouteInstructionsKey));

            // GetBoolean returns false for a missing key, so absent flags read as false, not
            // completed, not last and so on.
            var completed = savedInstanceState.GetBoolean(CompletedKey);
            var canArrive = savedInstanceState.GetBoolean(CanArriveKey);
            var canComplete = savedInstanceState.GetBoolean(CanCompleteKey);
            var isNext = savedInstanceState.GetBoolean(IsNextKey);
            var isLast = savedInstanceState.GetBoolean(IsLastKey);
            // Applies the same styling the live subscriptions would, using saved flags in place of
            // the commands' CanExecute streams.
            SetupArrivalCompletionButton(ArrivalButton, canArrive);
            SetupArrivalCompletionButton(CompletionButton, canComplete);
            SetArrivalCompletionImageVisibility(ArrivalButton, isNext, isForDriving);
            SetArrivalCompletionImageVisibility(CompletionButton, isNext, isForDriving);

            var canChangeSurvey = savedInstanceState.GetBoolean(CanChangeSurveyKey);
            var hasSurvey = savedInstanceState.GetBoolean(HasSurveyKey);
            RouteItemUtils.EnableSurveyChangeButton(SurveyChangeButton, canChangeSurvey);
            RouteItemUtils.StyleSurveyChangeButton(SurveyChangeButton, hasSurvey);

            SetArrivalButtonVisibility(completed, isLast);
            SetCompletionButtonVisibility(completed, isLast);
            SetSurveyButtonVisibility(completed);

            // Matches the first StopParameters callback, which also makes Root visible only after
            // the content is filled.
            Root.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// With a restorationBundle every key is copied through as it is. Otherwise the values come
        /// from the ViewModel. If both are null, nothing is written, and a later Restore returns
        /// early because TitleTextKey is absent.
        /// </summary>
        public void Save(Bundle outState, Bundle? restorationBundle)
        {
            if (restorationBundle != null)
            {
                // Keys missing from restorationBundle are written with null or false, so the copy
                // always contains TitleTextKey and a later Restore goes ahead, hiding a null
                // title.
                outState.PutString(EtaKey, restorationBundle.GetString(EtaKey));
                outState.PutString(AfterKey, restorationBundle.GetString(AfterKey));
                outState.PutString(BeforeKey, restorationBundle.GetString(BeforeKey));
                outState.PutString(TitleTextKey, restorationBundle.GetString(TitleTextKey));
                outState.PutString(AddressKey, restorationBundle.GetString(AddressKey));
                outState.PutString(OnRouteInstructionsKey, restorationBundle.GetString(OnRouteInstructionsKey));
                outState.PutBoolean(CanArriveKey, restorationBundle.GetBoolean(CanArriveKey));
                outState.PutBoolean(CanCompleteKey, restorationBundle.GetBoolean(CanCompleteKey));
                outState.PutBoolean(CanChangeSurveyKey, restorationBundle.GetBoolean(CanChangeSurveyKey));
                outState.PutBoolean(IsNextKey, restorationBundle.GetBoolean(IsNextKey));
                outState.PutBoolean(IsLastKey, restorationBundle.GetBoolean(IsLastKey));
                outState.PutBoolean(CompletedKey, restorationBundle.GetBoolean(CompletedKey));
                outState.PutBoolean(HasSurveyKey, restorationBundle.GetBoolean(HasSurveyKey));
            }
            else if (ViewModel != null)
            {
                // Nullable times are written only when present, and Restore treats their absence
                // as nothing to set.
                var etaUtc = ViewModel.EtaUtc;
                if (etaUtc != null)
                {
                    outState.PutString(EtaKey, JsonConvert.SerializeObject(etaUtc));
                }

                // The saved time window comes from LocationRouteItemParameters.TimeConstraint,
                // while InitializeStaticData reads the window from StopParameters.TimeConstraint.
                var timeConstraint = ViewModel.LocationRouteItemParameters.TimeConstraint;
                var after = timeConstraint?.DeliverAfterUtc;
                if (after != null)
                {
                    outState.PutString(AfterKey, JsonConvert.SerializeObject(after));
                }

                var before = timeConstraint?.DeliverBeforeUtc;
                if (before != null)
                {
                    outState.PutString(BeforeKey, JsonConvert.SerializeObject(before));
                }

                // The title is saved from the displayed text, not from ReceiverName, and is null
                // when the title control is missing.
                outState.PutString(TitleTextKey, TitleText?.Text);
                outState.PutString(AddressKey, ViewModel.StopParameters.Address);
                outState.PutString(OnRouteInstructionsKey, ViewModel.StopParameters.OnRouteInstructions);
                outState.PutBoolean(CanArriveKey, ViewModel.CanArrive);
                outState.PutBoolean(CanCompleteKey, ViewModel.CanCompleteStop);
                outState.PutBoolean(CanChangeSurveyKey, ViewModel.CanChangeSurvey);
                outState.PutBoolean(IsNextKey, ViewModel.StopParameters.IsNext);
                outState.PutBoolean(IsLastKey, ViewModel.StopParameters.IsLast);
                outState.PutBoolean(CompletedKey, ViewModel.Completed);
                outState.PutBoolean(HasSurveyKey, ViewModel.HasSurvey);
            }
        }

        /// <summary>
        /// Subscriptions are released only on a managed dispose; the null-conditional covers a view
        /// built by the JNI constructor, where Init never ran.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _disposables?.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Methods

        /// <summary>
        /// A null, empty or whitespace address hides the address line entirely instead of showing
        /// blank text.
        /// </summary>
        private void SetAddress(string? address)
        {
            if (string.IsNullOrWhiteSpace(address))
            {
                AddressText.Visibility = ViewStates.Gone;
                return;
            }

            AddressText.Visibility = ViewStates.Visible;
            AddressText.Text = address;
        }

        private void UpdateScrollShadows()
        {
            Utils.UpdateScrollShadows(ScrollView, StopDetailsTopScrollShadow, StopDetailsBottomScrollShadow);
        }

        /// <summary>
        /// Besides enabling or disabling the button, this recolours both its label and its image
        /// tint with the matching colour list.
        /// </summary>
        private void SetupArrivalCompletionButton(ScalingImageButton scalingImageButton, bool canExecute)
        {
            scalingImageButton.Enabled = canExecute;

            var colorStateList = canExecute
                ? _buttonTextColor
                : _buttonTextColorDisabled;
            scalingImageButton.TextView.SetTextColor(colorStateList);
            scalingImageButton.ImageView.ImageTintList = colorStateList;
        }

        /// <summary>
        /// The image shows only when the view is not for driving and the stop is not next; for
        /// example, isForDriving=false and isNext=false gives Visible, and any true gives Gone.
        /// </summary>
        private static void SetArrivalCompletionImageVisibility(ScalingImageButton scalingImageButton, bool isNext, bool isForDriving)
        {
            scalingImageButton.ImageView.Visibility = !isForDriving && !isNext ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// A null, empty or whitespace title hides the title view, as SetAddress does for the
        /// address.
        /// </summary>
        private void SetTitleText(string? titleText)
        {
            if (string.IsNullOrWhiteSpace(titleText))
            {
                TitleText.Visibility = ViewStates.Gone;
                return;
            }

            TitleText.Visibility = ViewStates.Visible;
            TitleText.Text = titleText;
        }

        private void SetOnRouteInstructions(string? onRouteInstructions)
        {
            Utils.SetLocationInstructions(OnRouteInstructions, onRouteInstructions);
        }

        /// <summary>
        /// Arrival is shown only for an uncompleted stop that is not last, and completion only for
        /// an uncompleted last stop, so at most one of the two is visible at a time.
        /// </summary>
        private void SetArrivalButtonVisibility(bool completed, bool isLast)
        {
            ArrivalButton.Visibility = !completed && !isLast ? ViewStates.Visible : ViewStates.Gone;
        }

        private void SetCompletionButtonVisibility(bool completed, bool isLast)
        {
            CompletionButton.Visibility = !completed && isLast ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// The survey change button appears only after the stop is completed.
        /// </summary>
        private void SetSurveyButtonVisibility(bool completed)
        {
            SurveyChangeButton.Visibility = completed ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Refreshes everything except the button visibilities and enabled states; the ETA comes
        /// from the ViewModel, while the time window comes from the given parameters.
        /// </summary>
        private void InitializeStaticData(StopParameters parameters, bool isForDriving)
        {
            EtaView.EtaUtc = ViewModel.EtaUtc;
            EtaView.AfterUtc = parameters.TimeConstraint?.DeliverAfterUtc;
            EtaView.BeforeUtc = parameters.TimeConstraint?.DeliverBeforeUtc;
            SetAddress(parameters.Address);
            SetOnRouteInstructions(parameters.OnRouteInstructions);
            SetArrivalCompletionImageVisibility(ArrivalButton, parameters.IsNext, isForDriving);
            SetArrivalCompletionImageVisibility(CompletionButton, parameters.IsNext, isForDriving);

            SetTitleText(ViewModel.ReceiverName);
            RouteItemUtils.StyleSurveyChangeButton(SurveyChangeButton, ViewModel.HasSurvey);
            // The call button is hidden when the phone number is null, empty or whitespace.
            CallButton.Visibility = !string.IsNullOrWhiteSpace(ViewModel.PhoneNumber) ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Resolves a colour resource against the view's Context; the null-forgiving operators
        /// assert that both the context and the result are present.
        /// </summary>
        private ColorStateList GetColorStateList(int colorId)
        {
            return ContextCompat.GetColorStateList(Context!, colorId)!;
        }

        #endregion
    }
}
