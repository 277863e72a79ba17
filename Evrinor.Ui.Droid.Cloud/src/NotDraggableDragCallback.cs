/*
 * Stops an AppBarLayout from being dragged by touch: CanDrag returns false for every drag.
 */
using Google.Android.Material.AppBar;

namespace Evrinor.Ui.Droid.Cloud
{
    public class NotDraggableDragCallback : AppBarLayout.Behavior.DragCallback
    {
        public override bool CanDrag(Java.Lang.Object @object)
        {
            return false;
        }
    }
}
