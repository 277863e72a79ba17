/*
 * Navigation choices: manual selection, or starting automatically when driving, cycling or
 * walking.
 */
namespace Evrinor.Core.Models
{
  public enum NavigationMode
  {
    ManualSelection = 0,
    AutomaticallyStartDriving = 1,
    AutomaticallyStartCycling = 2,
    AutomaticallyStartWalking = 3
  }
}
