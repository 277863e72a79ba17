// Stand-in for BruTile's GlobalSphericalMercator: the web map tiling of the world in spherical
// Mercator (EPSG:3857), 256-pixel tiles, rows counted from the top, 2^z by 2^z tiles at level z.
using System;
using System.Collections.Generic;
using System.Linq;

namespace BruTile.Predefined
{
    public class GlobalSphericalMercator : ITileSchema
    {
        private const double HalfWorld = 20037508.342789244;
        private const int TileSize = 256;

        public GlobalSphericalMercator(int minZoomLevel, int maxZoomLevel)
        {
            Resolutions = Enumerable.Range(minZoomLevel, maxZoomLevel - minZoomLevel + 1)
                .ToDictionary(level => level,
                    level => new Resolution(level, 2 * HalfWorld / TileSize / Math.Pow(2, level)));
        }

        public string Name => "GlobalSphericalMercator";
        public string Srs => "EPSG:3857";
        public Extent Extent => new Extent(-HalfWorld, -HalfWorld, HalfWorld, HalfWorld);
        public IDictionary<int, Resolution> Resolutions { get; }
        public string Format => "png";
        public YAxis YAxis => YAxis.OSM;

        public int GetTileWidth(int levelId) => TileSize;
        public int GetTileHeight(int levelId) => TileSize;
        public double GetOriginX(int levelId) => -HalfWorld;
        public double GetOriginY(int levelId) => HalfWorld;
        public long GetMatrixWidth(int levelId) => 1L << levelId;
        public long GetMatrixHeight(int levelId) => 1L << levelId;
        public int GetMatrixFirstCol(int levelId) => 0;
        public int GetMatrixFirstRow(int levelId) => 0;

        /// <summary>
        /// Only tiles that exist in the matrix are listed.
        /// </summary>
        public IEnumerable<TileInfo> GetTileInfos(Extent extent, int levelId)
        {
            var range = TileTransform.WorldToTile(extent, levelId, this);
            var firstCol = Math.Max(range.FirstCol, 0);
            var lastCol = Math.Min((long)range.FirstCol + range.ColCount, GetMatrixWidth(levelId));
            var firstRow = Math.Max(range.FirstRow, 0);
            var lastRow = Math.Min((long)range.FirstRow + range.RowCount, GetMatrixHeight(levelId));
            for (var col = firstCol; col < lastCol; col++)
            {
                for (var row = firstRow; row < lastRow; row++)
                {
                    yield return new TileInfo
                    {
                        Index = new TileIndex(col, row, levelId),
                        Extent = TileTransform.TileToWorld(new TileRange(col, row), levelId, this)
                    };
                }
            }
        }

        public IEnumerable<TileInfo> GetTileInfos(Extent extent, double unitsPerPixel)
        {
            return GetTileInfos(extent, Utilities.GetNearestLevel(Resolutions, unitsPerPixel));
        }

        public Extent GetExtentOfTilesInView(Extent extent, int levelId)
        {
            return TileTransform.TileToWorld(TileTransform.WorldToTile(extent, levelId, this), levelId, this);
        }
    }
}
