/*
 * Immutable map position with an optional rotation (default 0) and an optional id (default null),
 * used to build features and the location marker.
 */
using Courier.Models;

namespace Courier.Services.Map
{
  public class Point
  {
    public Point(Coordinates coordinates, double rotation = 0, string id = null)
    {
      Coordinates = coordinates;
      Rotation = rotation;
      Id = id;
    }

    public Coordinates Coordinates { get; }

    public double Rotation { get; }

    public string Id { get; }
  }
}
