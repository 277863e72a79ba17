// Stand-in for Mapsui.Fetcher and Mapsui.Rendering: which tiles a view needs, which cached tiles
// draw it, and the arguments of the data-changed notification layers give.
using System;
using System.Collections.Generic;
using System.Linq;
using BruTile;
using BruTile.Cache;
using Mapsui.Geometries;
using Mapsui.Providers;

namespace Mapsui.Fetcher
{
    public interface IDataFetchStrategy
    {
        IList<TileInfo> Get(ITileSchema schema, Extent extent, int levelId);
    }

    /// <summary>
    /// Exactly the tiles of the level that cover the extent.
    /// </summary>
    public class MinimalDataFetchStrategy : IDataFetchStrategy
    {
        public IList<TileInfo> Get(ITileSchema schema, Extent extent, int levelId)
        {
            return schema.GetTileInfos(extent, levelId).ToList();
        }
    }

    public enum ChangeType
    {
        Continuous,
        Discrete
    }

    public class DataChangedEventArgs : EventArgs
    {
    }
}

namespace Mapsui.Rendering
{
    public interface IRenderFetchStrategy
    {
        IList<IFeature> Get(BoundingBox extent, double resolution, ITileSchema schema, ITileCache<Feature> memoryCache);
    }

    /// <summary>
    /// The cached tiles of the nearest level that cover the extent.
    /// </summary>
    public class RenderFetchStrategy : IRenderFetchStrategy
    {
        public IList<IFeature> Get(BoundingBox extent, double resolution, ITileSchema schema, ITileCache<Feature> memoryCache)
        {
            var levelId = BruTile.Utilities.GetNearestLevel(schema.Resolutions, resolution);
            return schema.GetTileInfos(extent.ToExtent(), levelId)
                .Select(info => memoryCache.Find(info.Index))
                .Where(tile => tile != null)
                .Cast<IFeature>()
                .ToList();
        }
    }
}
