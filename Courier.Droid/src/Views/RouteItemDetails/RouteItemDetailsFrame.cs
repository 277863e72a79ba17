/*
 * Caps the height offered by the parent at a fixed fraction, then shrinks it further so the space
 * left over is at least TopMargin. The reduced height is handed, with the parent's measure mode,
 * to the normal FrameLayout measuring.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Courier.Droid.Views.RouteItemDetails
{
    public class RouteItemDetailsFrame : FrameLayout
    {
        private const double MaximumRelativeHeight = 0.6;

        protected RouteItemDetailsFrame(System.IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public RouteItemDetailsFrame(Context context)
            : base(context)
        {
        }

        public RouteItemDetailsFrame(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public RouteItemDetailsFrame(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        public RouteItemDetailsFrame(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        public int TopMargin { get; set; }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var hMode = MeasureSpec.GetMode(heightMeasureSpec);
            var measuredHeight = MeasureSpec.GetSize(heightMeasureSpec);

            var heightToApply = (int)(measuredHeight * MaximumRelativeHeight);

            var contentHeight = measuredHeight - heightToApply;
            // Example: the parent offers 1000 px, so 600 is applied and 400 remains; with
            // TopMargin 500 the shortfall of 100 cuts the height to 500. Max stops the height from
            // going below zero when TopMargin exceeds the offered height.
            if (contentHeight < TopMargin)
            {
                heightToApply = System.Math.Max(0, heightToApply - (TopMargin - contentHeight));
            }

            base.OnMeasure(widthMeasureSpec, MeasureSpec.MakeMeasureSpec(heightToApply, hMode));
        }
    }
}
