using System;
using System.Reactive.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Courier.Droid.Views
{
    /// <summary>
    /// A button that is slid to its end to confirm: completing the slide runs OnCompletedAndReset,
    /// and the slider goes back to its start once that emits.
    /// </summary>
    public class SlidingButton : FrameLayout
    {
        protected SlidingButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public SlidingButton(Context context) : this(context, null)
        {
        }

        public SlidingButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Slider = new Button(context, attrs) { Id = -1 };
            Slider.Click += (sender, args) => Complete();
            AddView(Slider);
            Click += (sender, args) => Slider.PerformClick();
        }

        private Button Slider { get; }

        /// <summary>
        /// Emits whether the slider should go back to its start.
        /// </summary>
        public Func<IObservable<bool>> OnCompletedAndReset { get; set; }

        private bool IsCompleted { get; set; }

        public void SetEnabled(bool enabled)
        {
            Enabled = enabled;
            Slider.Enabled = enabled;
        }

        private void Complete()
        {
            if (!Enabled || IsCompleted || OnCompletedAndReset == null)
            {
                return;
            }

            IsCompleted = true;
            OnCompletedAndReset()
                .Take(1)
                .Subscribe(reset => IsCompleted = !reset, _ => IsCompleted = false);
        }
    }
}
