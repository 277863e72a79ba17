/*
 * Static helpers that turn a stop's list position flags and completion state into view
 * visibilities and a background drawable level for StopViewHolder.
 */
using Android.Views;
using Courier.Models.Util;

namespace Courier.Droid.Views.RouteManagement;

public static class Utils
{
    public static ViewStates GetTopRoutePathVisibility(StopViewType type)
    {
        return type.HasFlag(StopViewType.First | StopViewType.Single)
            ? ViewStates.Invisible
            : ViewStates.Visible;
    }
    
    public static ViewStates GetBottomRoutePathVisibility(StopViewType type)
    {
        return type.HasFlag(StopViewType.Last | StopViewType.Single)
            ? ViewStates.Invisible
            : ViewStates.Visible;
    }
    
    public static ViewStates GetStopImageVisibility(bool completed)
    {
        // Invisible rather than Gone keeps the image's space, so completed and pending markers
        // line up.
        return completed ? ViewStates.Visible : ViewStates.Invisible;
    }

    /// <summary>
    /// Levels run from 0 to 2, and completion outranks isNext. A completed stop that is also marked
    /// next still returns 2.
    /// </summary>
    public static int GetStopImageBackgroundLevel(bool completed, bool isNext)
    {
        if (completed)
        {
            return 2;
        }
        
        if (isNext)
        {
            return 1;
        }
        
        return 0;
    }
}
