/*
 * Span that puts a given typeface on the paint both when text is measured and when it is drawn, so
 * the measured widths match the rendered glyphs.
 */
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Android.OS;
using Android.Runtime;

namespace Courier.Droid.Views
{
    public class CustomTypefaceSpan : MetricAffectingSpan
    {
        private readonly Typeface _typeface;

        public CustomTypefaceSpan(Typeface typeface)
        {
            _typeface = typeface;
        }

        public override void UpdateDrawState(TextPaint tp)
        {
            ApplyTypeface(tp);
        }

        public override void UpdateMeasureState(TextPaint textPaint)
        {
            ApplyTypeface(textPaint);
        }

        private void ApplyTypeface(Paint paint)
        {
            // A null paint is ignored instead of throwing.
            if (paint == null) return;
            paint.SetTypeface(_typeface);
        }
    }
}
