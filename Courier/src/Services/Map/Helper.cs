/*
 * Shared conversions for the map code. Builds half-scale symbol styles from embedded images,
 * optionally rotated, and turns coordinates into spherical-mercator points and id-tagged features.
 */
using System.Reflection;
using Courier.Models;
using Mapsui.Geometries;
using Mapsui.Projection;
using Mapsui.Providers;
using Mapsui.Styles;

namespace Courier.Services.Map
{
  public static class Helper
  {
    private const double IconScale = 0.5;

    public static SymbolStyle CreatePointStyle(string imagePath)
    {
      return new SymbolStyle
      {
        BitmapId = GetBitmapIdForEmbeddedResource(imagePath),
        SymbolScale = IconScale
      };
    }

    public static SymbolStyle CreatePointStyle(
      string imagePath,
      double rotation)
    {
      var symbolStyle = CreatePointStyle(imagePath);
      // Rotation is set on a fresh style, so each call yields an independent style object.
      symbolStyle.SymbolRotation = rotation;

      return symbolStyle;
    }

    public static IFeature ToFeature(Point currentLocation,
      string pointIdField)
    {
      return new Mapsui.Providers.Feature
      {
        Geometry = ToPoint(currentLocation.Coordinates),
        [pointIdField] = currentLocation.Id
      };
    }

    public static Mapsui.Geometries.Point ToPoint(Coordinates coordinates)
    {
      // FromLonLat takes longitude first, the reverse of the usual latitude, longitude order.
      return SphericalMercator.FromLonLat(coordinates.Longitude, coordinates.Latitude);
    }

    private static int GetBitmapIdForEmbeddedResource(string imagePath)
    {
      // Reads the named manifest resource from the assembly that contains MapService and registers
      // that stream with Mapsui's bitmap registry, returning the id the registry assigns.
      var image = typeof(MapService)
        .GetTypeInfo().Assembly
        .GetManifestResourceStream(imagePath);

      return BitmapRegistry.Instance.Register(image);
    }
  }
}
