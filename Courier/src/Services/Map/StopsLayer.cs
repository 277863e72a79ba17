/*
 * Layer of stop markers in which each point becomes a feature tagged with its id under ID. All
 * markers share one stop icon, and a single point can be passed directly.
 */
using System.Collections.Generic;
using System.Linq;
using Mapsui.Layers;
using Mapsui.Providers;
using Mapsui.Styles;

namespace Courier.Services.Map
{
  public class StopsLayer : MemoryLayer
  {
    public const string StopsLayerName = "StopsLayer";

    private const string StopLocationIconPath =
      "Courier.Resources.Images.ic_stop_location.png";

    private const string PointIdField = "ID";

    public StopsLayer(IEnumerable<Point> points)
    {
      Name = StopsLayerName;
      DataSource = new MemoryProvider(points
        .Select(point => Helper.ToFeature(point, PointIdField)));
      Style = Helper.CreatePointStyle(StopLocationIconPath);
    }

    public StopsLayer(Point point) : this(new[] {point})
    {
    }
  }
}
