// Stand-in for the Android views of ZXing.Mobile (the camera barcode scanner), SignaturePad
// (SignaturePadView, and Xamarin.Controls' SignaturePadCanvasView) and Mapsui.UI.Android (MapControl).
// There is no camera, touch screen or renderer: a scan ends without a result, a pad keeps the strokes it
// is given or drawn on it, and the map control holds its map and viewport without drawing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();
    }

    public class MobileBarcodeScanner
    {
        public static void Initialize(Android.App.Application app)
        {
        }

        public string TopText { get; set; }

        public string BottomText { get; set; }

        public bool UseCustomOverlay { get; set; }

        public View CustomOverlay { get; set; }

        public bool IsTorchOn { get; private set; }

        public void ToggleTorch() => IsTorchOn = !IsTorchOn;

        /// <summary>
        /// No camera: the scan ends as if cancelled.
        /// </summary>
        public Task<Result> Scan() => Scan(new MobileBarcodeScanningOptions());

        public Task<Result> Scan(MobileBarcodeScanningOptions options) => Task.FromResult<Result>(null);
    }
}

namespace Xamarin.Controls
{
    /// <summary>
    /// Keeps the strokes it is given; a touch from down to up draws one more and raises
    /// StrokeCompleted.
    /// </summary>
    public class SignaturePadCanvasView : View
    {
        private readonly List<PointF[]> _strokes = new List<PointF[]>();

        public SignaturePadCanvasView(Context context) : this(context, null)
        {
        }

        public SignaturePadCanvasView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public float StrokeWidth { get; set; }

        public Android.Graphics.Color StrokeColor { get; set; }

        public PointF[][] Strokes => _strokes.ToArray();

        public bool IsBlank => _strokes.Count == 0;

        public event EventHandler StrokeCompleted;

        public void LoadStrokes(PointF[][] strokes)
        {
            _strokes.Clear();
            _strokes.AddRange(strokes.Where(stroke => stroke != null));
        }

        public void Clear() => _strokes.Clear();

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down)
            {
                _stroke = new List<PointF>();
            }

            _stroke?.Add(new PointF(e.GetX(), e.GetY()));
            if (e.Action == MotionEventActions.Up && _stroke != null)
            {
                _strokes.Add(_stroke.ToArray());
                _stroke = null;
                StrokeCompleted?.Invoke(this, EventArgs.Empty);
            }

            return true;
        }

        private List<PointF> _stroke;
    }
}

namespace SignaturePad
{
    public class SignaturePadView : FrameLayout
    {
        private readonly Xamarin.Controls.SignaturePadCanvasView _canvas;

        public SignaturePadView(Context context) : this(context, null)
        {
        }

        public SignaturePadView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _canvas = new Xamarin.Controls.SignaturePadCanvasView(context);
            ClearLabel = new TextView(context);
            AddView(_canvas);
            AddView(ClearLabel);
        }

        public float StrokeWidth
        {
            get => _canvas.StrokeWidth;
            set => _canvas.StrokeWidth = value;
        }

        public Android.Graphics.Color StrokeColor
        {
            get => _canvas.StrokeColor;
            set => _canvas.StrokeColor = value;
        }

        public Android.Graphics.Color BackgroundColor { get; set; }

        public string CaptionText { get; set; }

        public string ClearLabelText
        {
            get => ClearLabel.Text;
            set => ClearLabel.Text = value;
        }

        public TextView ClearLabel { get; }

        public bool IsBlank => _canvas.IsBlank;

        /// <summary>
        /// The points of all strokes, one after the other.
        /// </summary>
        public PointF[] Points => _canvas.Strokes.SelectMany(stroke => stroke).ToArray();

        public void LoadPoints(PointF[] points) => _canvas.LoadStrokes(new[] { points });

        public void Clear() => _canvas.Clear();

        /// <summary>
        /// A touch on the pad draws on its canvas.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e) => _canvas.OnTouchEvent(e);
    }
}

namespace Mapsui.UI.Android
{
    public class MapControl : ViewGroup
    {
        public MapControl(Context context) : this(context, null)
        {
        }

        public MapControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Navigator = new Navigator(Viewport);
        }

        public Map Map { get; set; }

        public Viewport Viewport { get; } = new Viewport();

        public INavigator Navigator { get; }
    }
}
