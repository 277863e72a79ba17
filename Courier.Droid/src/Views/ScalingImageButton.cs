/*
 * Stacks an icon, a label and a button in one frame, so a tap anywhere on the frame is forwarded
 * as a click of the button, and enabling or disabling the frame does the same to the button.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Courier.Droid.Views
{
    /// <summary>
    /// A button with an icon and a label under one touch area; Enabled passes on to the button.
    /// </summary>
    public class ScalingImageButton : FrameLayout
    {
        protected ScalingImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ScalingImageButton(Context context) : this(context, null)
        {
        }

        public ScalingImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Both take the frame's attributes, so Id is reset to -1 to keep them from carrying
            // the frame's id.
            ImageView = new ImageView(context, attrs) { Id = -1 };
            TextView = new TextView(context, attrs) { Id = -1 };
            // The button copies the label's text once; a later change to TextView.Text does not
            // reach it.
            Button = new Button(context) { Text = TextView.Text };
            AddView(ImageView);
            AddView(TextView);
            AddView(Button);
            Click += (sender, args) => Button.PerformClick();
        }

        public ImageView ImageView { get; }

        public TextView TextView { get; }

        public Button Button { get; }

        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                base.Enabled = value;
                // Button is only null before this class's constructor has assigned it.
                if (Button != null)
                {
                    Button.Enabled = value;
                }
            }
        }
    }
}
