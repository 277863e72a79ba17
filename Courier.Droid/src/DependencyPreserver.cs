/*
 * Marked with Preserve and setting View.Visibility, so the linker keeps that setter and
 * ViewStates.
 */
using Android.Runtime;
using Android.Views;

namespace Courier.Droid
{
    [Preserve]
    public static class DependencyPreserver
    {
        public static void Preserve()
        {
            View view = null;
            view.Visibility = ViewStates.Visible;
        }
    }
}
