/*
 * Location kind: StartLocation, EndLocation or Manual, numbered zero to two.
 */
namespace Evrinor.Core.Models
{
  public enum StartEndLocationType
  {
    StartLocation = 0,
    EndLocation = 1,
    Manual = 2
  }
}
