// Stand-in for Mapsui.Geometries: points, bounding boxes and raster tiles in world units, and the
// conversions to and from BruTile's Extent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BruTile;

namespace Mapsui.Geometries
{
    public interface IGeometry
    {
        BoundingBox GetBoundingBox();
    }

    public class Point : IGeometry
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public BoundingBox GetBoundingBox() => new BoundingBox(X, Y, X, Y);
    }

    public class Raster : IGeometry
    {
        public Raster(MemoryStream data, BoundingBox box)
        {
            Data = data;
            Box = box;
        }

        public MemoryStream Data { get; }

        public BoundingBox Box { get; }

        public BoundingBox GetBoundingBox() => Box;
    }

    public class BoundingBox
    {
        public BoundingBox(double minX, double minY, double maxX, double maxY)
        {
            MinX = minX;
            MinY = minY;
            MaxX = maxX;
            MaxY = maxY;
        }

        /// <summary>
        /// The smallest box holding all the points; there must be at least one.
        /// </summary>
        public BoundingBox(IEnumerable<Point> points)
        {
            var list = points.ToList();
            if (list.Count == 0)
            {
                throw new ArgumentException("A bounding box needs at least one point", nameof(points));
            }

            MinX = list.Min(p => p.X);
            MinY = list.Min(p => p.Y);
            MaxX = list.Max(p => p.X);
            MaxY = list.Max(p => p.Y);
        }

        public double MinX { get; private set; }
        public double MinY { get; private set; }
        public double MaxX { get; private set; }
        public double MaxY { get; private set; }
        public double Width => MaxX - MinX;
        public double Height => MaxY - MinY;
        public Point Centroid => new Point((MinX + MaxX) / 2, (MinY + MaxY) / 2);

        /// <summary>
        /// A new box, wider by x and higher by y on each side.
        /// </summary>
        public BoundingBox Grow(double x, double y)
        {
            return new BoundingBox(MinX - x, MinY - y, MaxX + x, MaxY + y);
        }

        /// <summary>
        /// Moves this box.
        /// </summary>
        public void Offset(double x, double y)
        {
            MinX += x;
            MaxX += x;
            MinY += y;
            MaxY += y;
        }

        /// <summary>
        /// True when the boxes overlap or touch.
        /// </summary>
        public bool Intersects(BoundingBox other)
        {
            return MinX <= other.MaxX && other.MinX <= MaxX && MinY <= other.MaxY && other.MinY <= MaxY;
        }

        public BoundingBox Join(BoundingBox other)
        {
            return other == null
                ? this
                : new BoundingBox(Math.Min(MinX, other.MinX), Math.Min(MinY, other.MinY),
                    Math.Max(MaxX, other.MaxX), Math.Max(MaxY, other.MaxY));
        }
    }

    public static class BoundingBoxExtensions
    {
        public static Extent ToExtent(this BoundingBox box)
        {
            return new Extent(box.MinX, box.MinY, box.MaxX, box.MaxY);
        }

        public static BoundingBox ToBoundingBox(this Extent extent)
        {
            return new BoundingBox(extent.MinX, extent.MinY, extent.MaxX, extent.MaxY);
        }
    }
}
