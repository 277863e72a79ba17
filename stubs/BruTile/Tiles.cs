// Stand-in for BruTile's tile value types: Extent, TileIndex, TileInfo, TileRange, Resolution, YAxis.
using System;

namespace BruTile
{
    /// <summary>
    /// An axis-aligned box in world units.
    /// </summary>
    public struct Extent
    {
        public Extent(double minX, double minY, double maxX, double maxY)
        {
            MinX = minX;
            MinY = minY;
            MaxX = maxX;
            MaxY = maxY;
        }

        public double MinX { get; }
        public double MinY { get; }
        public double MaxX { get; }
        public double MaxY { get; }
        public double Width => MaxX - MinX;
        public double Height => MaxY - MinY;

        public bool Intersects(Extent other)
        {
            return MinX < other.MaxX && other.MinX < MaxX && MinY < other.MaxY && other.MinY < MaxY;
        }

        /// <summary>
        /// The overlap of both boxes; empty (zero or negative size) when they do not meet.
        /// </summary>
        public Extent Intersect(Extent other)
        {
            return new Extent(Math.Max(MinX, other.MinX), Math.Max(MinY, other.MinY),
                Math.Min(MaxX, other.MaxX), Math.Min(MaxY, other.MaxY));
        }
    }

    public struct TileIndex : IEquatable<TileIndex>
    {
        public TileIndex(int col, int row, int level)
        {
            Col = col;
            Row = row;
            Level = level;
        }

        public int Col { get; }
        public int Row { get; }
        public int Level { get; }

        public bool Equals(TileIndex other) => Col == other.Col && Row == other.Row && Level == other.Level;

        public override bool Equals(object obj) => obj is TileIndex other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(Col, Row, Level);
    }

    public class TileInfo
    {
        public TileIndex Index { get; set; }

        public Extent Extent { get; set; }
    }

    /// <summary>
    /// A block of tiles: columns FirstCol to FirstCol + ColCount - 1, rows likewise.
    /// </summary>
    public struct TileRange
    {
        public TileRange(int col, int row) : this(col, row, 1, 1)
        {
        }

        public TileRange(int firstCol, int firstRow, int colCount, int rowCount)
        {
            FirstCol = firstCol;
            FirstRow = firstRow;
            ColCount = colCount;
            RowCount = rowCount;
        }

        public int FirstCol { get; }
        public int FirstRow { get; }
        public int ColCount { get; }
        public int RowCount { get; }
    }

    /// <summary>
    /// One zoom level: its id and the world units one pixel covers.
    /// </summary>
    public class Resolution
    {
        public Resolution(int level, double unitsPerPixel)
        {
            Level = level;
            UnitsPerPixel = unitsPerPixel;
        }

        public int Level { get; }

        public double UnitsPerPixel { get; }
    }

    /// <summary>
    /// TMS counts tile rows up from the bottom of the schema, OSM down from the top.
    /// </summary>
    public enum YAxis
    {
        TMS,
        OSM
    }
}
