/*
 * A camera screen collects barcodes from two sources: camera recognition and manual entry through
 * a popup. Both sources are merged into the single ScannedTags stream that the fragment exposes as
 * IScanService. While the fragment exists, it registers itself in Splat as that service. The view
 * model is built from saved state or from navigation arguments. When its Result fires, the scanned
 * codes are written back to the previous back stack entry. OnCreate must run before OnCreateView
 * because the layout bindings use _cameraScanService.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Navigation;
using Android.OS;
using AndroidX.Activity;
using Android.Views;
using AndroidX.Lifecycle;
using Android.Widget;
using Courier.Droid.Services.Navigation;
using Courier.Models.Navigation;
using Courier.ViewModels.Survey.Advanced.Question;
using EvriNor.Mobile.Camera.Platforms.Android.Models.Views;
using EvriNor.Mobile.Scan.Models;
using EvriNor.Mobile.Scan.Platforms.Android;
using EvriNor.Mobile.Scan.Services.Interfaces;
using ReactiveUI;
using ReactiveUI.AndroidX;
using Splat;
using static Android.Views.View;
using AutoFitTextureView = EvriNor.Mobile.Camera.Platforms.Android.Views.AutoFitTextureView;
using IOnApplyWindowInsetsListener = Android.Views.View.IOnApplyWindowInsetsListener;
using LayoutChangeEventArgs = Android.Views.View.LayoutChangeEventArgs;

namespace Courier.Droid.Views.Survey.Advanced.Question
{
    public class ScanningFragment :
        BaseCourierCameraFragment<ScanningViewModel>,
        IScanService
    {
        /// <summary>
        /// Key on the previous back stack entry's SavedStateHandle. It is removed on each
        /// activation so a stale result does not linger, and it is set when the view model's Result
        /// fires.
        /// </summary>
        public const string ScanResultKey = "ScanResultKey";

        /// <summary>
        /// This key and the two below must match between OnSaveInstanceState and the restore branch
        /// in OnCreate.
        /// </summary>
        private const string CallerIdKey = "CallerId";

        private const string TargetKey = "TargetKey";

        private const string ScannedKey = "ScannedKey";

        /// <summary>
        /// Handed to the base camera fragment through the PreviewSize override.
        /// </summary>
        private static readonly SmartSize DefaultPreviewSize = new SmartSize(640, 480);

        /// <summary>
        /// Carries barcodes typed into InputPopup, which are merged into ScannedTags next to the
        /// camera results.
        /// </summary>
        private readonly Subject<PhysicalTag> _scannedTags = new Subject<PhysicalTag>();


        public ScanningFragment()
        {
            // Until OnCreate replaces it, subscribers receive an immediately completing stream
            // with no tags.
            ScannedTags = Observable.Empty<PhysicalTag>();
        }


        private ZXingScanService _cameraScanService;

        private CompositeDisposable _subscriptions;


        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // A new recognizer is created on each OnCreate, fed by the shared camera frame stream.
            _cameraScanService = new ZXingScanService(AndroidCameraService.Frames, null);

            // The stream is cold, so each subscriber gets its own subscriptions to both the camera
            // and manual sources. Disposing the returned CompositeDisposable detaches it from
            // both.
            ScannedTags = Observable.Create<PhysicalTag>(observer =>
            {
                var garbageCan = new CompositeDisposable();

                _cameraScanService.ScannedTags.Subscribe(observer)
                    .DisposeWith(garbageCan);

                _scannedTags.Subscribe(observer)
                    .DisposeWith(garbageCan);

                return garbageCan;
            });

            // Makes this instance what Splat resolves for IScanService until OnDestroy unregisters
            // it.
            Locator.CurrentMutable.RegisterConstant<IScanService>(this);

            // Restored state takes precedence over Arguments, so after recreation the scanned list
            // gathered so far is kept rather than reset to the navigation input.
            if (savedInstanceState != null)
            {
                var callerId = savedInstanceState.GetString(CallerIdKey);
                // The lists may be missing because OnSaveInstanceState writes them only when
                // non-null. In that case GetStringArrayList yields null and the view model
                // receives null.
                var target = savedInstanceState.GetStringArrayList(TargetKey)?.ToList();
                var scanned = savedInstanceState.GetStringArrayList(ScannedKey)?.ToList();

                ViewModel = new ScanningViewModel(callerId, target, scanned);
            }
            else
            {
                var scanningArgs = Arguments.GetScanningArgs();

                ViewModel = new ScanningViewModel(scanningArgs.CallerId, scanningArgs.Target, scanningArgs.Scanned);
            }

            // Tied to this fragment's lifecycle, so the dispatcher only routes back presses here
            // while the fragment is active.
            Activity!.OnBackPressedDispatcher.AddCallback(this, new BackPressedCallback(this));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_scanning, container, false)!;

            // ExplicitOptIn resolves only the properties marked with WireUpResource, matching each
            // one to a layout id.
            this.WireUpControls(view, ReactiveUI.ControlFetcherMixin.ResolveStrategy.ExplicitOptIn);

            // Routes insets to the OnApplyWindowInsets override below, which forwards them to the
            // popup.
            view.SetOnApplyWindowInsetsListener(this);

            ScanningInstructions.Text = Courier.Resources.AppResources.ScanningInstructions;
            SuccessText.Text          = Courier.Resources.AppResources.ScanSuccessMessage;
            WarningText.Text          = Courier.Resources.AppResources.ScanWarningMessage;
            ManualText.Text           = Courier.Resources.AppResources.ScanManualButtonMessage;

            // Blank or whitespace input is ignored and the popup stays open. Otherwise the barcode
            // is emitted as a manual tag and the popup is hidden.
            InputPopup.SetConfirmAction(barcode =>
            {
                if (string.IsNullOrWhiteSpace(barcode))
                {
                    return;
                }
                _scannedTags.OnNext(new PhysicalTag(barcode, PhysicalTagType.Barcode));
                InputPopup.Visibility = ViewStates.Invisible;
            });

            // Lives for the view's lifetime and is disposed in OnDestroyView, separate from the
            // per-activation disposables below.
            _subscriptions = new CompositeDisposable();

            // Recomputed whenever either view lays out, so the recognition frame follows the
            // on-screen capture rectangle.
            Observable.Merge(CaptureFrame.Events().LayoutChange, CameraView.Events().LayoutChange)
                .Select(_ =>
                {
                    var cameraWidth  = CameraView.Width;
                    var cameraHeight = CameraView.Height;

                    var captureWidth  = CaptureFrame.Width;
                    var captureHeight = CaptureFrame.Height;
                    var captureX      = CaptureFrame.GetX();
                    var captureY      = CaptureFrame.GetY();

                    // Converts the capture frame to fractions of the camera view. For example, a
                    // 1080x1440 camera view with a 900x720 frame at (90, 360) gives x≈0.083,
                    // y=0.25, width≈0.833, height=0.5.
                    var frame = new RectangleF(
                        captureX / cameraWidth,
                        captureY / cameraHeight,
                        captureWidth / (float) cameraWidth,
                        captureHeight / (float) cameraHeight);

                    return frame;
                })
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(frame => _cameraScanService.RecognitionFrame = frame)
                .DisposeWith(_subscriptions);

            // The click only reveals and focuses the popup; confirmation is handled by the action
            // set above.
            ManualButton.Events()
                .Click
                .Do(_ =>
                {
                    InputPopup.Visibility = ViewStates.Visible;
                    InputPopup.Focus();
                })
                .Subscribe()
                .DisposeWith(_subscriptions);

            this.WhenActivated(disposables =>
            {
                // Clears any result left from an earlier visit, so the caller only sees a result
                // produced during this one.
                Navigation.FindNavController(View).PreviousBackStackEntry.SavedStateHandle.Remove(ScanResultKey);

                this.WhenAnyValue(x => x.ViewModel.Counter)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Do(counter =>
                    {
                        CounterText.Text = counter;
                        // An empty or whitespace counter hides the whole counter group.
                        CounterGroup.Visibility = string.IsNullOrWhiteSpace(counter)
                                                      ? ViewStates.Invisible
                                                      : ViewStates.Visible;
                    })
                    .Subscribe()
                    .DisposeWith(disposables);

                this.WhenAnyValue(x => x.ViewModel.SuccessShown)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Do(successShown =>
                    {
                        // FrameGroup is also set by the warning binding below, so whichever of the
                        // two flags emits last decides its visibility.
                        FrameGroup.Visibility = successShown ? ViewStates.Invisible : ViewStates.Visible;
                        SuccessGroup.Visibility = successShown ? ViewStates.Visible : ViewStates.Invisible;
                    })
                    .Subscribe()
                    .DisposeWith(disposables);

                this.WhenAnyValue(x => x.ViewModel.WarningShown)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Do(warningShown =>
                    {
                        FrameGroup.Visibility = warningShown ? ViewStates.Invisible : ViewStates.Visible;
                        WarningGroup.Visibility = warningShown ? ViewStates.Visible : ViewStates.Invisible;
                    })
                    .Subscribe()
                    .DisposeWith(disposables);

                // The emitted value itself is unused. The bundle maps the caller's id to the
                // scanned list, so the caller reads ScanResultKey and looks up its own id.
                ViewModel!.Result
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Do(result =>
                    {
                        var navController = Navigation.FindNavController(View);
                        var bundle = new Bundle();
                        bundle.PutStringArrayList(ViewModel.CallerId, ViewModel.Scanned);

                        navController.PreviousBackStackEntry.SavedStateHandle.Set(ScanResultKey, bundle);
                    })
                    .Subscribe()
                    .DisposeWith(disposables);

                // WhenAnyObservable follows ViewModel changes and resubscribes to the new
                // NavigateUp stream.
                this.WhenAnyObservable(x => x.ViewModel.NavigateUp)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Do(_ => Navigation.FindNavController(View).NavigateUp())
                    .Subscribe()
                    .DisposeWith(disposables);
            });

            return view;
        }

        public override void OnDestroyView()
        {
            // Nulling the field keeps a second call from disposing again.
            _subscriptions?.Dispose();
            _subscriptions = null;
            base.OnDestroyView();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            // Undoes the registration made in OnCreate.
            Locator.CurrentMutable.UnregisterCurrent<IScanService>();
        }


        public override WindowInsets OnApplyWindowInsets(View v, WindowInsets insets)
        {
            // The null check covers insets arriving before WireUpControls has set InputPopup.
            InputPopup?.OnApplyWindowInsets(insets);
            return base.OnApplyWindowInsets(v, insets);
        }


        protected override AutoFitTextureView GetCameraView()
        {
            return CameraView;
        }

        protected override SmartSize PreviewSize => DefaultPreviewSize;

        public IObservable<PhysicalTag> ScannedTags { get; private set; }


        /// <summary>
        /// Lists that are null are not written, and OnCreate then restores them as null.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            outState.PutString(CallerIdKey, ViewModel?.CallerId);

            if (ViewModel?.Target != null)
            {
                outState.PutStringArrayList(TargetKey, ViewModel?.Target?.ToList());
            }

            if (ViewModel?.Scanned != null)
            {
                outState.PutStringArrayList(ScannedKey, ViewModel?.Scanned.ToList());
            }

            base.OnSaveInstanceState(outState);
        }


        /// <summary>
        /// Back press closes a visible manual-input popup first; only when the popup is hidden does
        /// it navigate up.
        /// </summary>
        private class BackPressedCallback : OnBackPressedCallback
        {
            private readonly ScanningFragment _scanningFragment;
            
            /// <summary>
            /// Used by the Android runtime when wrapping an existing Java object. In that case
            /// _scanningFragment stays null.
            /// </summary>
            public BackPressedCallback(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(
                javaReference, transfer)
            {
            }

            public BackPressedCallback(ScanningFragment scanningFragment) : base(true)
            {
                _scanningFragment = scanningFragment;
            }

            public override void HandleOnBackPressed()
            {
                if (_scanningFragment.InputPopup?.Visibility == ViewStates.Visible)
                {
                    _scanningFragment.InputPopup.Visibility = ViewStates.Invisible;
                    return;
                }
                
                Navigation.FindNavController(_scanningFragment.View).NavigateUp();
            }
        }


        /// <summary>
        /// The base class reads the wired ScanningBackButton, and any assignment it makes is
        /// discarded.
        /// </summary>
        protected override ImageButton CameraBackButton
        {
            get => ScanningBackButton;
            set { }
        }

        protected override ImageButton CameraFlashButton
        {
            // The flash button follows the same pattern: the getter returns the wired button, and
            // the setter ignores assignments.
            get => ScanningFlashButton;
            set { }
        }


        /// <summary>
        /// Each of these properties is filled by WireUpControls in OnCreateView and stays null
        /// before it runs.
        /// </summary>
        [WireUpResource]
        private AutoFitTextureView CameraView { get; set; }

        [WireUpResource]
        private ImageButton ScanningBackButton { get; set; }

        [WireUpResource]
        private ImageButton ScanningFlashButton { get; set; }

        [WireUpResource]
        private View CaptureFrame { get; set; }

        [WireUpResource]
        private View CaptureFrameDecoration { get; set; }

        [WireUpResource]
        private TextView ScanningInstructions { get; set; }

        [WireUpResource]
        private TextView CounterText { get; set; }

        [WireUpResource]
        private TextView ManualText { get; set; }

        [WireUpResource]
        private Button ManualButton { get; set; }

        [WireUpResource]
        private TextView SuccessText { get; set; }

        [WireUpResource]
        private TextView WarningText { get; set; }

        [WireUpResource]
        private Group CounterGroup { get; set; }

        [WireUpResource]
        private Group FrameGroup { get; set; }

        [WireUpResource]
        private Group SuccessGroup { get; set; }

        [WireUpResource]
        private Group WarningGroup { get; set; }

        [WireUpResource]
        private ManualInputPopup InputPopup { get; set; }
    }
}
