/*
 * Provides a base for camera fragments that waits for page initialization before wiring up their
 * buttons. The constructor starts the page initializer on the task pool and keeps its last result.
 * When the view is created, the fragment waits for that result on the main thread, then hooks up
 * flash toggling and back navigation; all these subscriptions live until the view is destroyed. A
 * window insets handler pushes the back button below the system bars, with a separate path for
 * Android 11 and later.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using AndroidX.Navigation;
using Android.Hardware.Camera2;
using Android.OS;
using Android.Views;
using Android.Widget;
using ReactiveUI;
using EvriNor.Mobile.Camera.Platforms.Android.Services.Interfaces;
using EvriNor.Mobile.Camera.Platforms.Android.Views;
using EvriNor.Mobile.Core.Extensions;
using EvriNor.Mobile.Core.Initializers.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using EvriNor.Mobile.Core.ViewModels.Interfaces;
using EvriNor.Mobile.Core.Views.Interfaces;
using Splat;

namespace Courier.Droid.Views.Survey.Advanced.Question
{
    public abstract class BaseCourierCameraFragment<TViewModel> :
        BaseCameraFragment<TViewModel>, IPageView<TViewModel>,
        View.IOnApplyWindowInsetsListener
        where TViewModel : class, IPageViewModel
    {
        /// <summary>
        /// PublishLast with a permanent connection runs initialization once, at construction, and
        /// replays its result, so each later OnViewCreated (including after a view rebuild) still
        /// sees it complete.
        /// </summary>
        private readonly IObservable<Unit> _creation;

        /// <summary>
        /// Base top margin in pixels, read in OnCreate; the insets handler adds the system bar
        /// height to it.
        /// </summary>
        private float _backButtonTopMargin;

        /// <summary>
        /// Created anew for each view and disposed in OnDestroyView, so click handlers never
        /// outlive the view they were attached to.
        /// </summary>
        private CompositeDisposable _subscriptions;

        #region GUI Variables
        protected override EvriNor.Mobile.Camera.Platforms.Android.Models.Views.SmartSize PreviewSize { get; } =
            new(640, 480);
        protected abstract ImageButton CameraBackButton { get; set; }
        protected abstract ImageButton CameraFlashButton { get; set; }

        #endregion
        protected BaseCourierCameraFragment()
        {
            _creation = Locator.Current
                .GetService<IPageViewInitializer>()
                .InitAsync(this, RxApp.TaskpoolScheduler)
                .PublishLast()
                .PermanentConnect();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // GetDimension yields a float pixel value, truncated to int when the margin is
            // applied.
            _backButtonTopMargin = Resources.GetDimension(Resource.Dimension.probe_status_padding_top);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            view.SetOnApplyWindowInsetsListener(this);

            _subscriptions = new CompositeDisposable();

            _creation
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(_ =>
                {
                    // Clicks switch to the task pool to read and set the camera's flash mode,
                    // skipping clicks while AndroidCameraService is null. Torch becomes Off and
                    // shows flash_off; any other mode becomes Torch and shows flash_on. The icon
                    // is then set back on the main thread.
                    CameraFlashButton.Events().Click
                        .ObserveOn(RxApp.TaskpoolScheduler)
                        .Select(_ => AndroidCameraService)
                        .Where(androidCameraService => androidCameraService != null)
                        .Select(cameraService =>
                        {
                            var newFlashMode =
                                cameraService.PreviewFlashMode == FlashMode.Torch
                                    ? FlashMode.Off
                                    : FlashMode.Torch;

                            cameraService.PreviewFlashMode = newFlashMode;

                            return newFlashMode != FlashMode.Torch
                                ? Resource.Drawable.flash_off
                                : Resource.Drawable.flash_on;
                        })
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .Do(flashImage =>
                            ((ImageView) CameraFlashButton).SetImageDrawable(
                                Resources.GetDrawable(flashImage, Context.Theme)))
                        .Subscribe()
                        .DisposeWith(_subscriptions);

                    CameraBackButton.Events().Click
                        .Do(_ => View.FindNavController().NavigateUp())
                        .Subscribe()
                        .DisposeWith(_subscriptions);
                })
                .Subscribe()
                .DisposeWith(_subscriptions);
        }

        public override void OnDestroyView()
        {
            // Disposing ends the wait on initialization and both click streams together.
            _subscriptions?.Dispose();
            _subscriptions = null;

            base.OnDestroyView();
        }

        /*
         * Circumvent the "Edge to Edge" problem in Android 11 (API 30).
         * We need to adjust the top padding/margin ourselves.
         * More informaiton about the issue:
         * https://developer.android.com/training/gestures/edge-to-edge
         */
        public virtual WindowInsets OnApplyWindowInsets(View v, WindowInsets insets)
        {
            // On API 30 and later the system bar insets come from the typed insets API. For
            // example, a base margin of 24 px and a top inset of 63 px give a TopMargin of 87.
            if ((int) Build.VERSION.SdkInt >= (int) BuildVersionCodes.R)
            {
                var systemBarInsets = insets?.GetInsets(WindowInsets.Type.SystemBars());
                var systemWindowInsetTop = systemBarInsets?.Top ?? 0;
                var topBarLayout = CameraBackButton.LayoutParameters as ViewGroup.MarginLayoutParams;
                topBarLayout.TopMargin = (int) _backButtonTopMargin + systemWindowInsetTop;

                // Just return it Consumed...
                return WindowInsets.Consumed;
            }

            // Older versions use the top system window inset instead; if insets is null, the
            // margin falls back to the base value alone.
            var systemWindowInset = insets?.SystemWindowInsetTop ?? 0;
            var toolBarLayout = CameraBackButton.LayoutParameters as ViewGroup.MarginLayoutParams;
            toolBarLayout.TopMargin = (int) _backButtonTopMargin + systemWindowInset;

            return insets?.ConsumeSystemWindowInsets();
        }

        #region IPageView<TViewModel>
        public ILoggingService LoggingService { get; set; }
        #endregion
    }
}
