/*
 * Frame layout that paints a filled shape whose outline comes from the shared
 * IEtaContainerService. On each draw it gives the service a PathService wrapper and the view's
 * size in density-independent units. The wrapper scales every coordinate back to pixels while it
 * builds an Android Path. That path is then filled anti-aliased with Color. Setting Color triggers
 * a repaint.
 */
using System.Drawing;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Courier.Services.Interfaces;
using Splat;
using Color = Android.Graphics.Color;

namespace Courier.Droid.Views
{
    public class EtaContainer : FrameLayout
    {
        /// <summary>
        /// Scales each coordinate by the display density, so the service can work in dp. For
        /// example, at density 2, MoveTo(10, 5) becomes pixel (20, 10).
        /// </summary>
        private class PathService : IPathService
        {
            private readonly float _density;
            private readonly Path _path;

            public PathService(float density, Path path)
            {
                _density = density;
                _path = path;
            }

            public void MoveTo(float x, float y)
            {
                _path.MoveTo(_density * x, _density * y);
            }

            public void QuadTo(float x1, float y1, float x2, float y2)
            {
                _path.QuadTo(_density * x1, _density * y1, _density * x2, _density * y2);
            }

            public void LineTo(float x, float y)
            {
                _path.LineTo(_density * x, _density * y);
            }

            public void Close()
            {
                _path.Close();
            }
        }

        private Color _color;

        /// <summary>
        /// This is resolved from the Splat locator at field initialization, which runs before any
        /// constructor body, including the JNI handle constructor.
        /// </summary>
        private readonly IEtaContainerService _etaContainerService =
            Locator.Current.GetService<IEtaContainerService>();

        /// <summary>
        /// The JNI handle constructor skips Init, so the background and Color keep their defaults
        /// there.
        /// </summary>
        protected EtaContainer(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public EtaContainer(Context context) : base(context)
        {
            Init(context);
        }

        public EtaContainer(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context);
        }

        public EtaContainer(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs,
            defStyleAttr)
        {
            Init(context);
        }

        public EtaContainer(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(
            context, attrs, defStyleAttr, defStyleRes)
        {
            Init(context);
        }

        private void Init(Context context)
        {
            SetBackgroundColor(context.Resources.GetColor(Resource.Color.transparent, context.Theme));
            Color = context.Resources.GetColor(Resource.Color.primaryColor, context.Theme);
        }

        public Color Color
        {
            get => _color;
            set
            {
                _color = value;
                // Invalidate schedules OnDraw, so the shape is repainted in the new color.
                Invalidate();
            }
        }

        protected override void OnDraw(Canvas canvas)
        {
            // A fresh Path is built on every draw, so a change of size or of the service's outline
            // shows up on the next frame.
            var path = new Path();
            var density = Resources!.DisplayMetrics!.Density;
            // A 300 by 120 pixel canvas at density 2 is passed as a 150 by 60 rectangle.
            _etaContainerService.DrawPath(new PathService(density, path),
                new RectangleF(0, 0, canvas.Width / density, canvas.Height / density));
            var paint = new Paint(PaintFlags.AntiAlias);
            paint.SetStyle(Paint.Style.Fill);
            paint.Color = Color;
            canvas.DrawPath(path, paint);
        }
    }
}
