// Stand-in for Mapsui.Styles: the symbol style of point markers, the bitmap registry their images
// are kept in, and a theme that would pick a style per feature (nothing draws here, so it picks
// none).
using System;
using System.Collections.Generic;
using Mapsui.Providers;

namespace Mapsui.Styles
{
    public interface IStyle
    {
    }

    public class SymbolStyle : IStyle
    {
        /// <summary>
        /// The id of the image in BitmapRegistry.
        /// </summary>
        public int BitmapId { get; set; } = -1;

        public double SymbolScale { get; set; } = 1;

        /// <summary>
        /// Degrees clockwise.
        /// </summary>
        public double SymbolRotation { get; set; }
    }

    public class BitmapRegistry
    {
        private readonly List<object> _bitmaps = new List<object>();

        public static BitmapRegistry Instance { get; } = new BitmapRegistry();

        /// <summary>
        /// Keeps the image data and returns its id.
        /// </summary>
        public int Register(object bitmapData)
        {
            lock (_bitmaps)
            {
                _bitmaps.Add(bitmapData);
                return _bitmaps.Count - 1;
            }
        }

        public object Get(int id)
        {
            lock (_bitmaps)
            {
                return _bitmaps[id];
            }
        }
    }
}

namespace Mapsui.Styles.Thematics
{
    public class CustomTheme : IStyle
    {
        public CustomTheme(Func<IFeature, IStyle> method)
        {
        }
    }
}
