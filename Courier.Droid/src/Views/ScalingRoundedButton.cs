/*
 * Stacks a label under a button in one frame; a tap on the frame or on the button raises Clicked
 * once, because frame taps are forwarded through the button's click.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Courier.Droid.Views
{
    /// <summary>
    /// A rounded button with a label; Clicked is raised when it is tapped.
    /// </summary>
    public class ScalingRoundedButton : FrameLayout
    {
        protected ScalingRoundedButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ScalingRoundedButton(Context context) : this(context, null)
        {
        }

        public ScalingRoundedButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Id -1 leaves both children without an id; only the label takes the layout
            // attributes.
            Button = new Button(context) { Id = -1 };
            Text = new TextView(context, attrs) { Id = -1 };
            // Clicked is raised only from the button, which is why the frame's own tap is passed
            // on with PerformClick.
            Button.Click += (sender, args) => Clicked?.Invoke(this, EventArgs.Empty);
            AddView(Text);
            AddView(Button);
            Click += (sender, args) => Button.PerformClick();
        }

        public Button Button { get; }

        public TextView Text { get; }

        public event EventHandler Clicked;
    }
}
