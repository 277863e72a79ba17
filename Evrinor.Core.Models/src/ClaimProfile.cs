/*
 * Two claim profiles; ClaimOnly is zero and therefore the default.
 */
namespace Evrinor.Core.Models
{
  public enum ClaimProfile
  {
    ClaimOnly = 0,
    ClaimPrepareAndShuffle = 1
  }
}
