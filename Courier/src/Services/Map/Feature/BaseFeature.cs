/*
 * Map feature at a point's coordinates in spherical mercator, tagged with the point's id under ID.
 */
namespace Courier.Services.Map.Feature
{
  public class BaseFeature : Mapsui.Providers.Feature
  {
    private const string PointIdField = "ID";

    public BaseFeature(Point point)
    {
      Geometry = Helper.ToPoint(point.Coordinates);
      this[PointIdField] = point.Id;
    }
  }
}
