/*
 * Lets a route detail item report whether it has a receiver name.
 */
namespace Evrinor.Core.Models.Interface
{
  public interface IPresentableRouteDetailItem
  {
    bool HasReceiverName { get; }
  }
}
