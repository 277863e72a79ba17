/*
 * A swipe-to-dismiss banner that inflates its layout, takes its text and button label from
 * resources, and follows horizontal drags. Fading tracks how far it is dragged. On release it
 * snaps back if moved less than a third of its width. Otherwise it slides out, then hides itself
 * and calls OnDismiss when that animation ends.
 */
using System;
using System.Reactive.Linq;
using Android.Animation;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.CoordinatorLayout.Widget;
using AndroidX.RecyclerView.Widget;
using Courier.Extensions;
using Courier.Resources;
using ReactiveUI;
using EvriNor.Mobile.Core.Controls;
using EvriNor.Mobile.Core.Extensions;
using Xamarin.Essentials;

namespace Courier.Droid.Views
{
    public class NotDrivingPopup : ReactiveFrameLayout, Animator.IAnimatorListener
    {
        /// <summary>
        /// Defaults to a no-op, so OnAnimationEnd can call it without a null check.
        /// </summary>
        public Action OnDismiss { get; set; } = () => { };

        [WireUpResource]
        private TextView Text { get; set; }
        [WireUpResource]
        public Button Button { get; private set; }

#pragma warning disable 108,114
        /// <summary>
        /// The JNI constructor used for an existing Java peer does not call Init.
        /// </summary>
        protected NotDrivingPopup(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer) { }

        public NotDrivingPopup(Context? context)
            : base(context) => Init(context);

        public NotDrivingPopup(Context? context, IAttributeSet? attrs)
            : base(context, attrs) => Init(context);

        public NotDrivingPopup(Context? context, IAttributeSet? attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr) => Init(context);

        private void Init(Context? context)
        {
            Inflate(context, Resource.Layout.view_main, this);
            // ExplicitOptIn wires only properties marked with WireUpResource.
            this.WireUpControls(ControlFetcherMixin.ResolveStrategy.ExplicitOptIn);

            Text.Text = AppResources.NotDrivingPopupText;
            Button.Text = AppResources.NotDrivingPopupButton;

            // Holds the gap between the finger's RawX and the translation at touch-down. For
            // example, TranslationX 20 and a touch at 100 gives 80, and moving to 150 gives deltaX
            // 70.
            var start = 0f;

            this.Events()
                .Touch
                .Do(args => 
                {
                    switch (args.Event?.Action)
                    {
                        case MotionEventActions.Down:
                            start = args.Event.RawX - TranslationX;
                            break;
                        case MotionEventActions.Move:
                            var deltaX = args.Event.RawX - start;
                            // Alpha falls linearly with distance: with Width 300 and deltaX 150 it
                            // is 0.5. A zero duration applies the change at once.
                            Animate()
                                .TranslationX(deltaX)
                                .Alpha(1 - Math.Abs(deltaX) / Width)
                                .SetDuration(0)
                                .Start();
                            break;
                        // With Width 300, a release at less than 100 from the origin returns the
                        // banner to 0.
                        case MotionEventActions.Up
                            when Math.Abs(TranslationX) < Width / 3f:
                            Animate()
                                .TranslationX(0)
                                .Alpha(1)
                                .SetDuration(100)
                                .Start();
                            break;
                        case MotionEventActions.Up:
                            // Slides one full width out toward the side it was dragged. The
                            // listener is set only here, so only this animation leads to
                            // dismissal.
                            Animate()
                                .TranslationX(Width * (TranslationX > 0 ? 1 : -1))
                                .Alpha(0)
                                .SetDuration(100)
                                .SetListener(this)
                                .Start();
                            break;
                    }
                })
                .Subscribe();
        }

        public void OnAnimationCancel(Animator? animation) { }

        public void OnAnimationEnd(Animator? animation)
        {
            // The listener is cleared so later animations on this view, such as a snap-back, do
            // not hide it again.
            Animate().SetListener(null);
            Visibility = ViewStates.Gone;
            OnDismiss();
        }

        public void OnAnimationRepeat(Animator? animation) { }

        public void OnAnimationStart(Animator? animation) { }
    }
}
