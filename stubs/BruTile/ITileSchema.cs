// Stand-in for BruTile's ITileSchema, ITileSource, TileTransform and Utilities: how a schema cuts
// the world into tiles per zoom level, with the real conversions between world extents and tiles.
using System;
using System.Collections.Generic;
using System.Linq;

namespace BruTile
{
    public interface ITileSchema
    {
        string Name { get; }
        string Srs { get; }
        Extent Extent { get; }
        IDictionary<int, Resolution> Resolutions { get; }
        string Format { get; }
        YAxis YAxis { get; }
        int GetTileWidth(int levelId);
        int GetTileHeight(int levelId);
        double GetOriginX(int levelId);
        double GetOriginY(int levelId);
        long GetMatrixWidth(int levelId);
        long GetMatrixHeight(int levelId);
        IEnumerable<TileInfo> GetTileInfos(Extent extent, int levelId);
        IEnumerable<TileInfo> GetTileInfos(Extent extent, double unitsPerPixel);
        Extent GetExtentOfTilesInView(Extent extent, int levelId);
        int GetMatrixFirstCol(int levelId);
        int GetMatrixFirstRow(int levelId);
    }

    public interface ITileSource
    {
        ITileSchema Schema { get; }

        string Name { get; }

        /// <summary>
        /// The tile's image bytes, or null when the source has none for it.
        /// </summary>
        byte[] GetTile(TileInfo tileInfo);
    }

    public static class TileTransform
    {
        /// <summary>
        /// The tiles of the level that cover the extent, partly covered ones included.
        /// </summary>
        public static TileRange WorldToTile(Extent extent, int levelId, ITileSchema schema)
        {
            var tileWidth = TileWorldWidth(levelId, schema);
            var tileHeight = TileWorldHeight(levelId, schema);
            var originX = schema.GetOriginX(levelId);
            var originY = schema.GetOriginY(levelId);

            var firstCol = (int)Math.Floor((extent.MinX - originX) / tileWidth);
            var lastCol = (int)Math.Ceiling((extent.MaxX - originX) / tileWidth);
            int firstRow, lastRow;
            if (schema.YAxis == YAxis.OSM)
            {
                firstRow = (int)Math.Floor((originY - extent.MaxY) / tileHeight);
                lastRow = (int)Math.Ceiling((originY - extent.MinY) / tileHeight);
            }
            else
            {
                firstRow = (int)Math.Floor((extent.MinY - originY) / tileHeight);
                lastRow = (int)Math.Ceiling((extent.MaxY - originY) / tileHeight);
            }

            return new TileRange(firstCol, firstRow, Math.Max(lastCol - firstCol, 0), Math.Max(lastRow - firstRow, 0));
        }

        public static Extent TileToWorld(TileRange range, int levelId, ITileSchema schema)
        {
            var tileWidth = TileWorldWidth(levelId, schema);
            var tileHeight = TileWorldHeight(levelId, schema);
            var minX = schema.GetOriginX(levelId) + range.FirstCol * tileWidth;
            var maxX = minX + range.ColCount * tileWidth;
            if (schema.YAxis == YAxis.OSM)
            {
                var maxY = schema.GetOriginY(levelId) - range.FirstRow * tileHeight;
                return new Extent(minX, maxY - range.RowCount * tileHeight, maxX, maxY);
            }

            var minY = schema.GetOriginY(levelId) + range.FirstRow * tileHeight;
            return new Extent(minX, minY, maxX, minY + range.RowCount * tileHeight);
        }

        private static double TileWorldWidth(int levelId, ITileSchema schema)
        {
            return schema.GetTileWidth(levelId) * schema.Resolutions[levelId].UnitsPerPixel;
        }

        private static double TileWorldHeight(int levelId, ITileSchema schema)
        {
            return schema.GetTileHeight(levelId) * schema.Resolutions[levelId].UnitsPerPixel;
        }
    }

    public static class Utilities
    {
        /// <summary>
        /// The level whose units per pixel are closest to the given ones on a zoom (log) scale.
        /// </summary>
        public static int GetNearestLevel(IDictionary<int, Resolution> resolutions, double unitsPerPixel)
        {
            if (resolutions.Count == 0)
            {
                throw new ArgumentException("No resolutions to choose from", nameof(resolutions));
            }

            return resolutions
                .OrderBy(pair => Math.Abs(Math.Log(pair.Value.UnitsPerPixel) - Math.Log(unitsPerPixel)))
                .First()
                .Key;
        }
    }
}
