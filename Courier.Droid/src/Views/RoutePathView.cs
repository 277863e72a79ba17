/*
 * Draws a dotted vertical line through the horizontal centre of the view, starting at the top or
 * at the bottom depending on a styled position attribute. Each constructor that takes a Context
 * calls Init, which reads that attribute, the stroke width, the gap dimension and one accent
 * colour, and builds one paint for dashes and one for circles. OnDraw checks the API level: from
 * 28 up it draws a single dashed line, and below that it draws each dot as a filled circle.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Courier.Droid.Views;

namespace Courier.Droid.Views
{
    public class RoutePathView : View
    {
        private const int PositionTop = 0;

        private float _strokeWidth;
        private Paint _dashPaint;
        private float _verticalPadding;
        private int _position;

        private float _strokeGapWidth;
        private Paint _circlePaint;

        protected RoutePathView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        { }

        public RoutePathView(Context context) : base(context)
        {
            Init(context, null);
        }

        public RoutePathView(Context context, IAttributeSet attrs) :
            base(context, attrs)
        {
            Init(context, attrs);
        }

        public RoutePathView(Context context, IAttributeSet attrs, int defStyleAttr) :
            base(context, attrs, defStyleAttr)
        {
            Init(context, attrs);
        }

        public RoutePathView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) :
            base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init(context, attrs);
        }

        private void Init(Context context, IAttributeSet attrs)
        {
            var styledAttributes = context
                ?.ObtainStyledAttributes
                (
                    attrs,
                    Resource.Styleable.RoutePathView
                );

            // Any value other than PositionTop (0) makes the dots start from the bottom.
            _position = styledAttributes?.GetInt(Resource.Styleable.RoutePathView_position, PositionTop) ?? PositionTop;
            styledAttributes?.Recycle();

            _strokeWidth = context?.Resources?.GetDimension(Resource.Dimension.path_stroke_width) ?? default(float);
            _strokeGapWidth = context?.Resources?.GetDimension(Resource.Dimension.path_stroke_gap) ?? default(float);
            // Insets both ends by half a gap. For example, a gap of 8 gives a padding of 4.
            _verticalPadding = _strokeGapWidth / 2;

            var color = context?.Resources?.GetColor(Resource.Color.colorAccentLight, context.Theme) ?? Color.Transparent;
            _circlePaint = new Paint(PaintFlags.AntiAlias)
            {
                Color = color
            };

            _dashPaint = new Paint(PaintFlags.AntiAlias)
            {
                StrokeCap = Paint.Cap.Round,
                StrokeWidth = _strokeWidth,
                Color = color
            };

            _dashPaint.SetStyle(Paint.Style.Stroke);
            // Intervals of {0, gap} make zero-length dashes. With round caps, each dash shows as a
            // dot as wide as the stroke, one dot per gap.
            _dashPaint.SetPathEffect(new DashPathEffect(new float[] { 0f, _strokeGapWidth }, 0f));
        }


        protected override void OnDraw(Canvas canvas)
        {
            if ((int)Build.VERSION.SdkInt >= 28)
            {
                DrawDashedLineApi28(canvas);
                return;
            }
            DrawDashedLine(canvas);
        }

        private void DrawDashedLineApi28(Canvas canvas)
        {
            var halfWidth = Width / 2f;
            if (_position == PositionTop)
            {
                canvas?.DrawLine(halfWidth, _verticalPadding, halfWidth, Height - _verticalPadding, _dashPaint);
            }
            else
            {
                // A dash pattern starts at the line's first point, so drawing upward puts the
                // first dot at the bottom padding.
                canvas?.DrawLine(halfWidth, Height - _verticalPadding, halfWidth, _verticalPadding, _dashPaint);
            }
        }

        private void DrawDashedLine(Canvas canvas)
        {
            var halfWidth = Width / 2f;
            // Half the stroke width, so each circle matches a round-capped dot.
            var radius = _strokeWidth / 2f;
            var startY = _verticalPadding;
            var finishY = Height - _verticalPadding;
            var strokeGapWidth = _strokeGapWidth;

            if (_position == PositionTop)
            {
                // With height 100, padding 4 and gap 8, the dots fall at 4, 12, …, 92. The next
                // value, 100, is past 96, so the loop stops.
                for (var i = startY; i <= finishY; i += strokeGapWidth)
                {
                    canvas?.DrawCircle(halfWidth, i, radius, _circlePaint);
                }
            }
            else
            {
                // With the same numbers, the dots fall at 96, 88, …, 8. The next value, 0, is
                // below 4, so the loop stops.
                for (var i = finishY; i >= startY; i -= strokeGapWidth)
                {
                    canvas?.DrawCircle(halfWidth, i, radius, _circlePaint);
                }
            }
        }
    }
}
