using Android.Gms.Maps;

namespace Evrinor.Ui.Droid.Cloud.Views
{
    /// <summary>
    /// A map fragment that tells its gesture listener when the user moves the map or double-taps it.
    /// </summary>
    public class TouchableMapFragment : MapFragment
    {
        private IGestureListener _gestureListener;

        public void SetGestureListener(IGestureListener gestureListener)
        {
            _gestureListener = gestureListener;
        }

        public void OnMove() => _gestureListener?.OnMove();

        public void OnDoubleTap() => _gestureListener?.OnDoubleTap();
    }
}
