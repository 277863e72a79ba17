/*
 * Collects the cached tile rasters to draw for a view on a horizontally wrapping map. The level
 * nearest the requested resolution is tried first. For each tile, the cache lookup uses the
 * wrapped column, but the raster is placed at the tile's own extent, so copies of the world sit
 * side by side. Where a tile is missing, the part of the view it covers is filled from coarser
 * levels. This recursion ends when tiles are found or the levels run out.
 */
using System.Collections.Generic;
using System.Linq;
using BruTile;
using BruTile.Cache;
using Mapsui.Geometries;
using Mapsui.Providers;
using Mapsui.Rendering;
using Resolution = BruTile.Resolution;
using Raster = Mapsui.Geometries.Raster;

namespace Courier.Services.Map
{
  public class LoopedRenderStrategy : IRenderFetchStrategy
  {
    public IList<IFeature> Get(
      BoundingBox extent,
      double resolution,
      ITileSchema schema,
      ITileCache<Mapsui.Providers.Feature> memoryCache)
    {
      var levelId = Utilities.GetNearestLevel(schema.Resolutions, resolution);
      return GetFeatures(schema, memoryCache, extent.ToExtent(), levelId);
    }

    private static IList<IFeature> GetFeatures(
      ITileSchema schema,
      ITileCache<Mapsui.Providers.Feature> cache,
      Extent extent,
      int levelId)
    {
      // Sorted finest first, cut before levelId, then reversed, so the last index is levelId and
      // lower indexes are coarser. With levels 3,2,1,0 and levelId 2 the array becomes 0,1,2.
      var resolutions = schema.Resolutions
        .OrderBy(pair => pair.Value.UnitsPerPixel)
        .SkipWhile(x => x.Key != levelId)
        .Reverse()
        .ToArray();

      return GetRecursive(schema, cache, extent, resolutions, resolutions.Length - 1);
    }

    private static IList<IFeature> GetRecursive(
      ITileSchema schema,
      ITileCache<Mapsui.Providers.Feature> cache,
      Extent extent,
      IList<KeyValuePair<int, Resolution>> resolutions,
      int resolutionIndex)
    {
      var result = new List<IFeature>();

      // Reached below the coarsest level, or the array was empty because levelId was absent, so
      // nothing is drawn.
      if (resolutionIndex < 0 || resolutionIndex >= resolutions.Count)
      {
        return result;
      }

      var levelId = resolutions[resolutionIndex].Key;
      var tileInfos = schema.GetTileInfos(extent, levelId);
      var matrixWidth = schema.GetMatrixWidth(levelId);
      var indexResolver = new LoopedIndexResolver();

      foreach (var info in tileInfos)
      {
        var lev = info.Index.Level;
        var col = info.Index.Col;
        var row = info.Index.Row;
        var ext = info.Extent;
        Mapsui.Providers.Feature feature = null;

        // The cache is keyed by wrapped columns, while ext keeps the unwrapped position, which may
        // lie left or right of the world.
        var loopedCol = indexResolver.Resolve(col, (int)matrixWidth);
        var tile = cache.Find(new TileIndex(loopedCol, row, lev));
        if (tile?.Geometry is Raster tileRaster)
        {
          feature = new Mapsui.Providers.Feature(tile)
          {
            Geometry = new Raster(
              tileRaster.Data,
              ext.ToBoundingBox())
          };
        }

        if (feature?.Geometry != null)
        {
          result.Add(feature);
        }
        else if (ext.Intersects(extent))
        {
          // Only this tile's overlap with the view goes one level coarser, so coarser tiles fill
          // just the gap.
          var childFeatures = GetRecursive(schema, cache, ext.Intersect(extent),
            resolutions, resolutionIndex - 1);
          result.AddRange(childFeatures);
        }
      }

      return result;
    }
  }
}
