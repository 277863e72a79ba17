/*
 * Shows or hides a menu and its overlay together with one animated transition, where the menu
 * slides from the top and the overlay fades, both over 250 ms.
 */
using Android.Views;
using AndroidX.Transitions;
using Courier.Droid.Services.Interfaces;

namespace Courier.Droid.Services
{
    public class MenuService : IMenuService
    {
        private const int MenuAnimationDurationMs = 250;

        public void OpenMenu(View menu, View overlay, ViewGroup root)
        {
            ToggleMenu(menu, overlay, root, ViewStates.Visible);
        }

        public void CloseMenu(View menu, View overlay, ViewGroup root)
        {
            ToggleMenu(menu, overlay, root, ViewStates.Gone);
        }

        private static void ToggleMenu(View menu, View overlay, ViewGroup root, ViewStates visibility)
        {
            var slide = new Slide((int) GravityFlags.Top)
                .SetDuration(MenuAnimationDurationMs)
                .AddTarget(menu);
            var fade = new Fade()
                .SetDuration(MenuAnimationDurationMs)
                .AddTarget(overlay);
            // This must run before the visibility changes: it records the current state and
            // animates toward the state of the next layout, so changing visibility first would
            // skip the animation.
            TransitionManager.BeginDelayedTransition(
                root, new TransitionSet().AddTransition(slide).AddTransition(fade));

            menu.Visibility = visibility;
            overlay.Visibility = visibility;
        }
    }
}
