/*
 * Owns the Mapsui map, built with one base tile layer over an HTTP source and the given or
 * locator-supplied schema, fetch and render strategies. AddLayer replaces a layer of the same
 * name. Navigate frames coordinates above a bottom padding. It doubles their bounding box and
 * centres the viewport on it. It then picks a resolution no finer than the map's finest and shifts
 * the box vertically against the padded screen centre. The resulting centre and resolution go to
 * the navigator.
 */
using System.Collections.Generic;
using System.Linq;
using BruTile;
using BruTile.Web;
using Courier.Models;
using Courier.Services.Map.Interfaces;
using Mapsui;
using Mapsui.Fetcher;
using Mapsui.Geometries;
using Mapsui.Layers;
using Mapsui.Providers;
using Mapsui.Projection;
using Mapsui.Rendering;
using Mapsui.Utilities;
using Splat;

namespace Courier.Services.Map
{
  public class MapService : IMapService
  {
    private const string EvriNorTilesUrl =
      "https://tiles.tourplanner.example/styles/klokantech-basic/{z}/{x}/{y}.png";

    public MapService(
      ITileSchema tileSchema = null,
      IDataFetchStrategy fetchStrategy = null,
      IRenderFetchStrategy renderStrategy = null)
    {
      tileSchema = tileSchema ?? Locator.Current.GetService<ITileSchema>();
      fetchStrategy = fetchStrategy ?? Locator.Current.GetService<IDataFetchStrategy>();
      renderStrategy = renderStrategy ?? Locator.Current.GetService<IRenderFetchStrategy>();

      Map = new Mapsui.Map();
      Map.Layers.Add(CreateTileLayer(tileSchema, fetchStrategy, renderStrategy));
    }

    public Mapsui.Map Map { get; }
    
    public void AddLayer(ILayer layer)
    {
      // Only the first layer that FindLayer returns for this name is removed before the new one is
      // added.
      var existingLayer = Map.Layers.FindLayer(layer.Name).FirstOrDefault();
      if (existingLayer != null)
      {
        RemoveLayer(existingLayer);
      }

      Map.Layers.Add(layer);
    }

    public void RemoveLayer(ILayer layer)
    {
      Map.Layers.Remove(layer);
    }

    public void Navigate(
      IViewport viewport,
      INavigator navigator,
      Coordinates coordinates,
      double paddingBottom)
    {
      Navigate(viewport, navigator, new[] {coordinates}, paddingBottom);
    }

    public void Navigate(
      IViewport viewport, 
      INavigator navigator,
      IEnumerable<Coordinates> points)
    {
      Navigate(viewport, navigator, points, 0);
    }

    public void Navigate(
      IViewport viewport, 
      INavigator navigator,
      IEnumerable<Coordinates> points,
      double paddingBottom)
    {
      // Materialised once because the sequence is checked for emptiness and then enumerated again.
      var travelPoints = points.ToList();

      if (!travelPoints.Any())
      {
        return;
      }

      var extent = new Mapsui.Geometries.BoundingBox(travelPoints.Select(ToPoint));
      // Grow pads each side by half the size, so the box becomes twice as wide and tall, leaving a
      // margin around the points.
      extent = extent.Grow(extent.Width / 2, extent.Height / 2);

      viewport.SetCenter(extent.Centroid);
      // Screen point at mid-width and at y = (height + padding) / 2; with height 800 and padding
      // 200 that is 500, 100 px below the screen centre.
      var worldScreenPadding = new Mapsui.Geometries.Point(
        viewport.Width / 2,
        paddingBottom + (viewport.Height - paddingBottom) / 2);

      Mapsui.Geometries.Point worldCenter;
      // One point, or only identical points, gives a zero-size box even after Grow, so the finest
      // resolution is used and the target is the world point under the padded screen point.
      if (extent.Width == 0 && extent.Height == 0)
      {
        viewport.SetResolution(Map.Resolutions.Min());
        worldCenter = viewport.ScreenToWorld(worldScreenPadding);
      } 
      else
      {
        // Resolution that fits the box into the viewport width and the height left after the
        // padding.
        var resolution = ZoomHelper.DetermineResolution(
          extent.Width,
          extent.Height,
          viewport.Width,
          viewport.Height - paddingBottom);

        viewport
          .SetResolution(System.Math.Max(resolution, Map.Resolutions.Min()));

        var worldScreenCenter = viewport.ScreenToWorld(worldScreenPadding);
        // Shifts the box vertically so its centroid matches the world Y under the padded screen
        // point, and that centroid becomes the target.
        extent.Offset(0, worldScreenCenter.Y - extent.Centroid.Y);
        worldCenter = extent.Centroid;
      }

      navigator.NavigateTo(worldCenter, viewport.Resolution);
    }

    private static ILayer CreateTileLayer(
      ITileSchema tileSchema,
      IDataFetchStrategy fetchStrategy = null,
      IRenderFetchStrategy renderStrategy = null)
    {
      return new TileLayer(
        CreateTileSource(tileSchema),
        fetchStrategy: fetchStrategy,
        renderStrategy: renderStrategy);
    }

    private static Mapsui.Geometries.Point ToPoint(Coordinates coordinates)
    {
      return SphericalMercator.FromLonLat(coordinates.Longitude, coordinates.Latitude);
    }

    private static HttpTileSource CreateTileSource(ITileSchema tileSchema)
    {
      // The URL template is filled with zoom, x and y for each tile of the schema.
      return new HttpTileSource(
        tileSchema,
        EvriNorTilesUrl);
    }
  }
}
