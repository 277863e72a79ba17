// Stand-in for Android.Graphics and Android.Graphics.Drawables: colours are real ARGB values; canvases,
// paints, paths, bitmaps and typefaces keep their settings and draw nothing (a bitmap keeps the encoded
// image it was decoded from). A drawable is made from the root tag of its res/drawable XML
// (shape -> GradientDrawable) or is a colour.
using System;
using System.Xml.Linq;
using Android.Content.Res;
using Android.Runtime;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int argb)
        {
            A = (byte) ((argb >> 24) & 0xff);
            R = (byte) ((argb >> 16) & 0xff);
            G = (byte) ((argb >> 8) & 0xff);
            B = (byte) (argb & 0xff);
        }

        public Color(byte r, byte g, byte b, byte a = 255)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color White => new Color(unchecked((int) 0xffffffff));

        public static Color Transparent => new Color(0);

        public static Color FromArgb(int a, int r, int g, int b) => new Color((byte) r, (byte) g, (byte) b, (byte) a);

        public static Color FromArgb(int argb) => new Color(argb);

        public int ToArgb() => (A << 24) | (R << 16) | (G << 8) | B;

        public static implicit operator int(Color color) => color.ToArgb();

        public override string ToString() => $"#{ToArgb():x8}";
    }

    public class Insets : Java.Lang.Object
    {
        private Insets(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }

        public static Insets Of(int left, int top, int right, int bottom) => new Insets(left, top, right, bottom);
    }

    public class Typeface : Java.Lang.Object
    {
        public static readonly Typeface Default = new Typeface();

        /// <summary>
        /// Ignores the path; Android loads the font file and throws when it cannot.
        /// </summary>
        public static Typeface CreateFromAsset(AssetManager mgr, string path) => new Typeface();

        public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface();
    }

    public enum TypefaceStyle
    {
        Normal = 0
    }

    public class Paint : Java.Lang.Object
    {
        public Paint()
        {
        }

        /// <summary>
        /// The flags are dropped, so nothing records AntiAlias; on Android the paint starts with
        /// the flags given.
        /// </summary>
        public Paint(PaintFlags flags)
        {
        }

        public Color Color { get; set; }

        public float StrokeWidth { get; set; }

        public Typeface Typeface { get; private set; }

        public float TextSize { get; set; }

        public Style CurrentStyle { get; private set; }

        public Cap StrokeCap { get; set; }

        public PathEffect PathEffect { get; private set; }

        public Typeface SetTypeface(Typeface typeface) => Typeface = typeface;

        public void SetStyle(Style style) => CurrentStyle = style;

        public PathEffect SetPathEffect(PathEffect effect) => PathEffect = effect;

        public sealed class Style : Java.Lang.Object
        {
            public static readonly Style Fill = new Style();
            public static readonly Style Stroke = new Style();
        }

        public sealed class Cap : Java.Lang.Object
        {
            public static readonly Cap Round = new Cap();
        }
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1
    }

    public class PathEffect : Java.Lang.Object
    {
    }

    public class DashPathEffect : PathEffect
    {
        /// <summary>
        /// Keeps and checks nothing; Android stores the intervals and throws when there are fewer
        /// than two.
        /// </summary>
        public DashPathEffect(float[] intervals, float phase)
        {
        }
    }

    /// <summary>
    /// Every call is ignored, so a path holds no geometry, unlike Android's Path, which records
    /// each segment.
    /// </summary>
    public class Path : Java.Lang.Object
    {
        public void MoveTo(float x, float y)
        {
        }

        public void LineTo(float x, float y)
        {
        }

        public void QuadTo(float x1, float y1, float x2, float y2)
        {
        }

        public void Close()
        {
        }

        public void Reset()
        {
        }
    }

    public class Matrix : Java.Lang.Object
    {
        public bool PostRotate(float degrees) => true;
    }

    /// <summary>
    /// Draws nothing; its size is the size it was made with (0 for a view's canvas).
    /// </summary>
    public class Canvas : Java.Lang.Object
    {
        public Canvas()
        {
        }

        public Canvas(Bitmap bitmap)
        {
            Width = bitmap.Width;
            Height = bitmap.Height;
        }

        public int Width { get; }

        public int Height { get; }

        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint)
        {
        }

        public void DrawCircle(float cx, float cy, float radius, Paint paint)
        {
        }

        public void DrawPath(Path path, Paint paint)
        {
        }

        public void DrawRect(float left, float top, float right, float bottom, Paint paint)
        {
        }

        /// <summary>
        /// Always 1 with nothing saved; Android pushes the state and returns the save count, which
        /// grows with nesting.
        /// </summary>
        public int Save() => 1;

        public void Restore()
        {
        }

        public void Translate(float dx, float dy)
        {
        }
    }

    /// <summary>
    /// An image that keeps the encoded bytes it was decoded from; with no pixels here, a copy keeps
    /// its source's bytes, and a bitmap made from nothing is blank.
    /// </summary>
    public class Bitmap : Java.Lang.Object
    {
        /// <summary>
        /// A white 8x8 JPEG: what a blank bitmap encodes to.
        /// </summary>
        private static readonly byte[] BlankJpeg = Convert.FromBase64String(
            "/9j/2wBDAAEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQH/wAALCAAIAAgBAREA/8QAHwAAAQUBAQEB" +
            "AQEAAAAAAAAAAAECAwQFBgcICQoL/8QAFBABAAAAAAAAAAAAAAAAAAAAAP/aAAgBAQAAPwD+/h//2Q==");

        private readonly byte[] _encoded;

        internal Bitmap(int width, int height, byte[] encoded = null)
        {
            Width = width;
            Height = height;
            _encoded = encoded;
        }

        public int Width { get; }

        public int Height { get; }

        /// <summary>
        /// Ignores x, y, the matrix and filter: the result is width by height with the source's
        /// bytes, while Android crops and transforms, so a 90-degree rotation swaps the sides.
        /// </summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter) => new Bitmap(width, height, source._encoded);

        public void Recycle()
        {
        }

        /// <summary>
        /// Writes the bytes the image was decoded from (there is no encoder here), or a blank JPEG.
        /// </summary>
        public bool Compress(CompressFormat format, int quality, System.IO.Stream stream)
        {
            stream.Write(_encoded ?? BlankJpeg);
            return true;
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            public static readonly CompressFormat Jpeg = new CompressFormat();
        }
    }
}

namespace Android.Content.Res
{
    public class AssetManager : Java.Lang.Object
    {
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        public int Level { get; private set; }

        public bool SetLevel(int level)
        {
            // Answers true on any change; Android's base Drawable returns what OnLevelChange
            // returns, which is false unless the drawable reacts to its level.
            var changed = Level != level;
            Level = level;
            return changed;
        }

        public Drawable Mutate() => this;

        /// <summary>
        /// A drawable attribute value: @drawable/name, @color/name or #colour.
        /// </summary>
        internal static Drawable FromValue(Resources resources, string value)
        {
            if (value.StartsWith("#", StringComparison.Ordinal))
            {
                return new ColorDrawable(new Color(ResourceTable.Color(value)));
            }

            var id = ResourceTable.Reference(value);
            return id == 0 ? null : FromResource(resources, id);
        }

        internal static Drawable FromResource(Resources resources, int id)
        {
            var key = ResourceTable.NameOf(id);
            if (key?.Kind == "color")
            {
                return new ColorDrawable(new Color(resources.ColorOf(id)));
            }

            var file = ResourceTable.FileOf(id, ".xml", ".png", ".jpg", ".webp", ".9.png");
            if (file == null)
            {
                return null;
            }

            if (!file.EndsWith(".xml", StringComparison.Ordinal))
            {
                return new BitmapDrawable();
            }

            return XDocument.Load(file).Root!.Name.LocalName switch
            {
                "shape" => new GradientDrawable(),
                _ => new BitmapDrawable()
            };
        }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public class BitmapDrawable : Drawable
    {
        /// <summary>
        /// Always null here; on Android it is the drawable's image.
        /// </summary>
        public Bitmap Bitmap { get; }
    }

    public class GradientDrawable : Drawable
    {
        public float[] CornerRadii { get; private set; }

        public void SetCornerRadii(float[] radii) => CornerRadii = radii;

        public void SetCornerRadius(float radius) => CornerRadii = new[] { radius, radius, radius, radius, radius, radius, radius, radius };
    }
}

namespace Android.Graphics
{
    public static class BitmapFactory
    {
        public class Options
        {
        }

        /// <summary>
        /// No image decoding on this host: the bitmap has no size and keeps the bytes.
        /// </summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => new Bitmap(0, 0, data.AsSpan(offset, length).ToArray());
    }
}
