/*
 * Map panel states, numbered 0 to 3, which the visibility converters read.
 */
namespace Evrinor.Core.ViewModels
{
    public enum MapsViewState
    {
        Expanded = 0,
        Collapsed = 1,
        Idle = 2,
        Scrolling = 3,
    }
}
