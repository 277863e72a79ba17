/*
 * Holds a stop count and its label as two text views in one frame; callers set their text through
 * Counter and Label.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Courier.Droid.Views
{
    /// <summary>
    /// A count of stops with its label.
    /// </summary>
    public class StopCounterView : FrameLayout
    {
        protected StopCounterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public StopCounterView(Context context) : this(context, null)
        {
        }

        public StopCounterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Counter = new TextView(context);
            // Only the label takes the layout attributes, with its id reset to -1 so it does not
            // repeat the frame's id.
            Label = new TextView(context, attrs) { Id = -1 };
            AddView(Counter);
            AddView(Label);
        }

        public TextView Counter { get; }

        public TextView Label { get; }
    }
}
