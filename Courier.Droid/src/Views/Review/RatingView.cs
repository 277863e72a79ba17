/*
 * A five-option rating picker. Clicks from the five RatingButtons are turned into indexes 0 to 4,
 * merged into one stream and handled on the main thread. Tapping an unchosen button makes it the
 * only chosen one and stores its index in Rating. Tapping the chosen one clears Rating to null and
 * resets all five. Rating is a reactive property, so bindings see each change.
 */
using System;
using System.Reactive.Linq;

using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace Courier.Droid.Views.Review {
    public class RatingView : ReactiveFrameLayout {
        [WireUpResource]
        private RatingButton Button0 { get; set; }

        [WireUpResource]
        private RatingButton Button1 { get; set; }

        [WireUpResource]
        private RatingButton Button2 { get; set; }

        [WireUpResource]
        private RatingButton Button3 { get; set; }

        [WireUpResource]
        private RatingButton Button4 { get; set; }

        /// <summary>
        /// Null means no choice; otherwise it holds the index, 0 to 4, of the chosen button.
        /// </summary>
        [Reactive]
        public int? Rating { get; set; }

        protected RatingView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) {
        }

        public RatingView(Context context) : base(context) {
            Init(context, null);
        }

        public RatingView(Context context, IAttributeSet attrs) : base(context, attrs) {
            Init(context, attrs);
        }

        public RatingView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) {
            Init(context, attrs);
        }

        public RatingView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) {
            Init(context, attrs);
        }

        private void Init(Context context, IAttributeSet attrs) {
            Inflate(context, Resource.Layout.rating_view, this);
            this.WireUpControls(ControlFetcherMixin.ResolveStrategy.ExplicitOptIn);

            // Each click stream maps to its own button's fixed index, so the merged stream carries
            // only 0 to 4 and GetButtonFor never receives any other value.
            Button0.Button.Events().Click
                .Select(_ => 0)
                .Merge(Button1.Button.Events().Click.Select(_ => 1))
                .Merge(Button2.Button.Events().Click.Select(_ => 2))
                .Merge(Button3.Button.Events().Click.Select(_ => 3))
                .Merge(Button4.Button.Events().Click.Select(_ => 4))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(index => {
                    // For example, with button 2 chosen, tapping button 2 again takes the reset
                    // path below and Rating becomes null, while tapping button 3 goes on to
                    // Select(3).
                    var currentButton = GetButtonFor(index);
                    if(currentButton.IsSelected) {
                        Rating = null;
                        // Reset is used instead of Select(false) so all icons return to the full
                        // opacity of the unrated state.
                        Button0.Reset();
                        Button1.Reset();
                        Button2.Reset();
                        Button3.Reset();
                        Button4.Reset();
                        return;
                    }
                    Select(index);
                })
                .Subscribe();
        }

        /// <summary>
        /// Sets Rating first, then marks exactly one button as chosen and dims the other four. An
        /// index outside 0 to 4 still sets Rating but matches no case, so the buttons stay
        /// unchanged.
        /// </summary>
        public void Select(int buttonIndex) {
            Rating = buttonIndex;
            switch (Rating) {
                case 0:
                    Button0.Select(true);
                    Button1.Select(false);
                    Button2.Select(false);
                    Button3.Select(false);
                    Button4.Select(false);
                    break;
                case 1:
                    Button0.Select(false);
                    Button1.Select(true);
                    Button2.Select(false);
                    Button3.Select(false);
                    Button4.Select(false);
                    break;
                case 2:
                    Button0.Select(false);
                    Button1.Select(false);
                    Button2.Select(true);
                    Button3.Select(false);
                    Button4.Select(false);
                    break;
                case 3:
                    Button0.Select(false);
                    Button1.Select(false);
                    Button2.Select(false);
                    Button3.Select(true);
                    Button4.Select(false);
                    break;
                case 4:
                    Button0.Select(false);
                    Button1.Select(false);
                    Button2.Select(false);
                    Button3.Select(false);
                    Button4.Select(true);
                    break;
            }
        }

        /// <summary>
        /// Maps an index to its button and throws for anything outside 0 to 4.
        /// </summary>
        private RatingButton GetButtonFor(int index) {
            return index switch {
                0 => Button0,
                1 => Button1,
                2 => Button2,
                3 => Button3,
                4 => Button4,
                _ => throw new ArgumentOutOfRangeException()
            };
        }
    }
}
