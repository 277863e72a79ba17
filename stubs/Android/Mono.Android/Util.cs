// Stand-in for Android.Util, Android.Net and Android.Database: sizes, display metrics of a density-1
// screen, a console log, URIs kept as their text, and cursors (which no provider here returns).
using System;
using Android.Runtime;

namespace Android.Util
{
    public class Size : Java.Lang.Object
    {
        public Size(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }

        public override string ToString() => $"{Width}x{Height}";
    }

    /// <summary>
    /// Starts as a fixed 1080 by 1920 screen at density 1; a new DisplayMetrics on Android starts
    /// with all zeros.
    /// </summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 1f;

        public int WidthPixels { get; set; } = 1080;

        public int HeightPixels { get; set; } = 1920;
    }

    public enum ComplexUnitType
    {
        Px = 0
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string _text;

        private Uri(string text)
        {
            _text = text;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        /// <summary>
        /// This escapes ! ' ( ) * as well; Android's Uri.encode leaves those as they are.
        /// </summary>
        public static string Encode(string s) => s == null ? null : System.Uri.EscapeDataString(s);

        public static Uri FromParts(string scheme, string ssp, string fragment) =>
            new Uri(scheme + ":" + ssp + (fragment == null ? "" : "#" + fragment));

        public override string ToString() => _text;
    }
}

namespace Android.Database
{
    public interface ICursor : IJavaObject
    {
        int GetColumnIndexOrThrow(string columnName);

        bool MoveToNext();

        long GetLong(int columnIndex);
    }
}

namespace Android.OS
{
    public class CancellationSignal : Java.Lang.Object
    {
    }
}
