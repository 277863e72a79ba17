namespace Evrinor.Core.Models
{
  /// <summary>
  /// Later members number on from Unknown as 1, 2, 3 and on; inserting one shifts them.
  /// </summary>
  public enum VehicleType : int
  {
    Unknown = 0,
    Car,
    Bike,
    Truck,
    Moped,
    Walker
  }
}
