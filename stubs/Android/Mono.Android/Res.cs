// Stand-in for Android.Content.Res: Resources reads the app's default values (strings, dimensions,
// colours, booleans) and drawables from its res folder; the screen is a portrait phone of density 1.
using System;
using System.Globalization;
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace Android.Content.Res
{
    public enum Orientation
    {
        Undefined = 0,
        Portrait = 1,
        Landscape = 2
    }

    public class Configuration : Java.Lang.Object
    {
        public Orientation Orientation { get; set; } = Orientation.Portrait;
    }

    /// <summary>
    /// A missing resource throws Resources.NotFoundException, as on Android.
    /// </summary>
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources App = new Resources();

        /// <summary>
        /// Gives the app's resources, while Android's Resources.getSystem() holds only the
        /// platform's own resources.
        /// </summary>
        public static Resources System => App;

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        public Configuration Configuration { get; } = new Configuration();

        public string GetString(int id) => ResourceTable.Text(id) ?? throw NotFound(id);

        /// <summary>
        /// The unit is dropped, so 16dp, 16sp and 16px all give 16; Android scales by density and
        /// font scale and converts in, mm and pt.
        /// </summary>
        public float GetDimension(int id) => ResourceTable.Dimension(ResourceTable.Text(id) ?? throw NotFound(id));

        public bool GetBoolean(int id) => bool.Parse(ResourceTable.Text(id) ?? throw NotFound(id));

        /// <summary>
        /// The theme is ignored here; Android uses it to resolve theme attributes inside the
        /// colour.
        /// </summary>
        public Color GetColor(int id, Theme theme) => new Color(ColorOf(id));

        public ColorStateList GetColorStateList(int id, Theme theme) => ColorStateList.ValueOf(new Color(ColorOf(id)));

        public Drawable GetDrawable(int id, Theme theme) => Drawable.FromResource(this, id) ?? throw NotFound(id);

        /// <summary>
        /// A colour value, or a selector in res/color whose last item (the default state) gives the colour.
        /// </summary>
        internal int ColorOf(int id)
        {
            if (ResourceTable.Text(id) is { } text)
            {
                return ResourceTable.Color(text);
            }

            if (ResourceTable.FileOf(id, ".xml") is { } file)
            {
                var item = global::System.Xml.Linq.XDocument.Load(file).Root!.Elements().LastOrDefault();
                return ResourceTable.Color((string) item?.Attribute(ResourceTable.AndroidNs + "color"));
            }

            throw NotFound(id);
        }

        private static NotFoundException NotFound(int id) =>
            new NotFoundException("Resource ID #" + ResourceTable.NameOrNumber(id));

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }

        public class Theme : Java.Lang.Object
        {
            internal Theme(Resources resources)
            {
                Resources = resources;
            }

            public Resources Resources { get; }
        }
    }

    public class ColorStateList : Java.Lang.Object
    {
        private ColorStateList(int defaultColor)
        {
            DefaultColor = defaultColor;
        }

        public int DefaultColor { get; }

        public static ColorStateList ValueOf(Color color) => new ColorStateList(color.ToArgb());
    }

    /// <summary>
    /// The values of a view's XML attributes for a styleable's attribute ids, in that order.
    /// </summary>
    public class TypedArray : Java.Lang.Object
    {
        private readonly Resources _resources;
        private readonly string[] _values;

        internal TypedArray(Resources resources, IAttributeSet set, int[] attrs)
        {
            _resources = resources;
            _values = attrs.Select(attr =>
            {
                var name = ResourceTable.NameOf(attr)?.Name;
                return name == null ? null : (set as Android.Views.XmlAttributeSet)?.Get(name.StartsWith("android:", StringComparison.Ordinal) ? name.Substring(8) : name);
            }).ToArray();
        }

        public int IndexCount => _values.Count(v => v != null);

        /// <summary>
        /// The attribute index of the i-th attribute that has a value.
        /// </summary>
        public int GetIndex(int at) => Enumerable.Range(0, _values.Length).Where(i => _values[i] != null).ElementAt(at);

        public bool HasValue(int index) => Value(index) != null;

        public string GetString(int index) => ResourceTable.Resolve(Value(index));

        public bool GetBoolean(int index, bool defValue) => Value(index) is { } v ? bool.Parse(ResourceTable.Resolve(v)) : defValue;

        public int GetInt(int index, int defValue) => Value(index) is { } v ? int.Parse(ResourceTable.Resolve(v), CultureInfo.InvariantCulture) : defValue;

        public float GetDimension(int index, float defValue) => Value(index) is { } v ? ResourceTable.Dimension(v) : defValue;

        public Color GetColor(int index, int defValue)
        {
            var value = Value(index);
            if (value == null)
            {
                return new Color(defValue);
            }

            var reference = ResourceTable.Reference(value);
            return new Color(reference != 0 && ResourceTable.NameOf(reference)?.Kind == "color" ? _resources.ColorOf(reference) : ResourceTable.Color(value));
        }

        public Drawable GetDrawable(int index) => Value(index) is { } v ? Drawable.FromValue(_resources, v) : null;

        /// <summary>
        /// Does nothing, so the array stays readable; Android's recycle hands it back to a pool,
        /// and later reads throw.
        /// </summary>
        public void Recycle()
        {
        }

        private string Value(int index) => index >= 0 && index < _values.Length ? _values[index] : null;
    }
}
