// Stand-in for Mapsui.Projection's SphericalMercator and Mapsui.Utilities' ZoomHelper: the real
// projection of longitude/latitude to web-map metres, and the zoom that fits a box on screen.
using System;
using Mapsui.Geometries;

namespace Mapsui.Projection
{
    public static class SphericalMercator
    {
        private const double Radius = 6378137;

        /// <summary>
        /// Degrees to EPSG:3857 metres, e.g. (0, 0) gives (0, 0) and longitude 180 gives
        /// 20037508.34.
        /// </summary>
        public static Point FromLonLat(double lon, double lat)
        {
            var x = Radius * lon * Math.PI / 180;
            var y = Radius * Math.Log(Math.Tan(Math.PI / 4 + lat * Math.PI / 360));
            return new Point(x, y);
        }
    }
}

namespace Mapsui.Utilities
{
    public static class ZoomHelper
    {
        /// <summary>
        /// The units per pixel at which the whole box fits the screen.
        /// </summary>
        public static double DetermineResolution(double worldWidth, double worldHeight, double screenWidth, double screenHeight)
        {
            return Math.Max(worldWidth / screenWidth, worldHeight / screenHeight);
        }
    }
}
