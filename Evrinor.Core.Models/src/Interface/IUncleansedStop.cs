/*
 * Stop with parcel id, raw address text and details, a pickup flag, and a geocode location check.
 */
namespace Evrinor.Core.Models.Interface
{
  public interface IUncleansedStop : IPresentableRouteDetailItem
  {
    string ParcelId { get; set; }
    string RawAddress { get; set; }
    bool Pickup { get; set; }
    RawAddressDetails RawAddressDetails { get; set; }

    bool HasGeocodeLocation();
  }
}
