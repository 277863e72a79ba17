/*
 * Tile fetch strategy for a map that wraps horizontally. The minimal strategy picks tiles for the
 * extent, and each tile's column is then wrapped into the level's width, keeping row, level and
 * extent. For example, column 9 on an 8-wide level is requested as column 1.
 */
using System.Collections.Generic;
using System.Linq;
using BruTile;
using Mapsui.Fetcher;

namespace Courier.Services.Map
{
  public class LoopedFetchStrategy : IDataFetchStrategy
  {
    private readonly IDataFetchStrategy _baseStrategy =
      new MinimalDataFetchStrategy();

    public IList<TileInfo> Get(ITileSchema schema, Extent extent, int levelId)
    {
      var indexResolver = new LoopedIndexResolver();

      var matrixWidth = schema.GetMatrixWidth(levelId);

      return _baseStrategy.Get(schema, extent, levelId)
        .Select(x => new TileInfo
        {
          Index = new TileIndex(
            indexResolver.Resolve(x.Index.Col, (int)matrixWidth),
            x.Index.Row,
            x.Index.Level),
          Extent = x.Extent
        })
        .ToList();
    }
  }
}
