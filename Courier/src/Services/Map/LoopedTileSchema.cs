/*
 * Wraps a BruTile global spherical Mercator schema for levels 1 to 20 and passes every property
 * and per-level query straight to it, except tile enumeration by level. That enumeration turns a
 * world extent into a tile range and clamps rows to the matrix. Columns are left as they are, so
 * tiles past the left or right edge come back with negative or too-large column numbers. The
 * overload that takes units per pixel still uses the base schema's own enumeration.
 */
using System;
using System.Collections.Generic;
using BruTile;
using BruTile.Predefined;

namespace Courier.Services.Map
{
  /// <summary>
  /// Spherical Mercator schema, levels 1 to 20, whose tile enumeration allows columns outside the
  /// world width for wrapping.
  /// </summary>
  public class LoopedTileSchema : ITileSchema
  {
    private readonly ITileSchema _baseSchema =
      new GlobalSphericalMercator(1, 20);

    public string Name => _baseSchema.Name;

    public string Srs => _baseSchema.Srs;

    public Extent Extent => _baseSchema.Extent;

    public IDictionary<int, Resolution> Resolutions =>
      _baseSchema.Resolutions;

    public string Format => _baseSchema.Format;

    public YAxis YAxis => _baseSchema.YAxis;

    public int GetTileWidth(int levelId)
    {
      return _baseSchema.GetTileWidth(levelId);
    }

    public int GetTileHeight(int levelId)
    {
      return _baseSchema.GetTileHeight(levelId);
    }

    public double GetOriginX(int levelId)
    {
      return _baseSchema.GetOriginX(levelId);
    }

    public double GetOriginY(int levelId)
    {
      return _baseSchema.GetOriginY(levelId);
    }

    public long GetMatrixWidth(int levelId)
    {
      return _baseSchema.GetMatrixWidth(levelId);
    }

    public long GetMatrixHeight(int levelId)
    {
      return _baseSchema.GetMatrixHeight(levelId);
    }

    /// <summary>
    /// Columns are not clamped, so tiles left or right of the world come back with out-of-range
    /// columns.
    /// </summary>
    public IEnumerable<TileInfo> GetTileInfos(Extent extent, int levelId)
    {
      var tileRange = TileTransform.WorldToTile(extent, levelId, this);
      // Rows are clamped to the matrix because the map does not wrap vertically.
      var firstRow = Math.Max(tileRange.FirstRow,
        GetMatrixFirstRow(levelId));
      // The end row is the smaller of the range end and the matrix end. For example, a range with
      // FirstRow -2 and RowCount 8 on a 4-row matrix starting at 0 gives firstRow 0, end min(6, 4)
      // = 4, and rowCount 4.
      var rowCount = Math.Min((long)tileRange.FirstRow + tileRange.RowCount,
        GetMatrixFirstRow(levelId) + GetMatrixHeight(levelId)) - firstRow;
      for (var col = tileRange.FirstCol;
        col < tileRange.FirstCol + tileRange.ColCount;
        col++)
      {
        // The row counter is copied for each column because the inner loop counts it down. If
        // rowCount is zero or negative, no tiles are produced for any column.
        var r = rowCount;
        for (var row = firstRow; r > 0; row++)
        {
          // With an out-of-range column, TileToWorld gives an extent outside the world extent.
          yield return new TileInfo
          {
            Index = new TileIndex(col, row, levelId),
            Extent = TileTransform.TileToWorld(new TileRange(col, row),
              levelId, this)
          };
          r--;
        }
      }
    }

    public IEnumerable<TileInfo> GetTileInfos(Extent extent, double unitsPerPixel)
    {
      return _baseSchema.GetTileInfos(extent, unitsPerPixel);
    }

    public Extent GetExtentOfTilesInView(Extent extent, int levelId)
    {
      return _baseSchema.GetExtentOfTilesInView(extent, levelId);
    }

    public int GetMatrixFirstCol(int levelId)
    {
      return _baseSchema.GetMatrixFirstCol(levelId);
    }

    public int GetMatrixFirstRow(int levelId)
    {
      return _baseSchema.GetMatrixFirstRow(levelId);
    }
  }
}
