/*
 * Delivery or pickup; Delivery is zero and therefore the default value.
 */
namespace Evrinor.Core.Models
{

  public enum DeliveryType
  {
    Delivery = 0,
    Pickup = 1
  }
}
