/*
 * A text view that measures itself as if unscaled. It divides the available width by its
 * horizontal scale before measuring, so text shrunk or stretched by ScaleX fills the original
 * width.
 */
using System;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.AppCompat.Widget;

namespace Courier.Droid.Views.AvailableRoutes
{
    public class ScalableTextView : AppCompatTextView
    {
        protected ScalableTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ScalableTextView(Android.Content.Context context) : base(context)
        {
        }

        public ScalableTextView(Android.Content.Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ScalableTextView(Android.Content.Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // A zero scale would mean dividing by zero, so it is treated as 1.
            var scaleX = ScaleX != 0 ? ScaleX : 1;
            // For example, 300 px available at ScaleX 0.5 is measured as 600 px, which draws 300
            // px wide after scaling; the original mode is kept.
            var measuredWidth = (int)(View.MeasureSpec.GetSize(widthMeasureSpec) / scaleX);
            var widthMeasureSpec1 = View.MeasureSpec.MakeMeasureSpec(measuredWidth, View.MeasureSpec.GetMode(widthMeasureSpec));
            base.OnMeasure(widthMeasureSpec1, heightMeasureSpec);
        }
    }
}
