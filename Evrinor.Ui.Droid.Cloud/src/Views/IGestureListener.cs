/*
 * Callbacks for double-tap and move gestures, implemented by the views.
 */
namespace Evrinor.Ui.Droid.Cloud.Views
{
    public interface IGestureListener
    {
        void OnDoubleTap();
        void OnMove();
    }
}
