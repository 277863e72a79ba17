/*
 * A Mapsui map control that claims its touch gestures from parent views and skips its own OnDraw.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Mapsui.UI.Android;
using EvriNor.Mobile.Core.Controls;

namespace Courier.Droid.Views
{
    public class MapControlLayout : MapControl
    {
        public MapControlLayout(Context context) : base(context) { }

        public override bool OnInterceptTouchEvent(MotionEvent? ev)
        {
            // This is requested on every intercept check, so a scrolling parent cannot take over a
            // pan or zoom on the map.
            RequestDisallowInterceptTouchEvent(true);
            return base.OnInterceptTouchEvent(ev);
        }

        protected override void OnDraw(Canvas canvas)
        {
            // no-op because we want to remove all attribution
        }
    }
}
