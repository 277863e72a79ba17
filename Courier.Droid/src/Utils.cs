using Android.Content;
using Android.Content.Res;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace Courier.Droid
{
    /// <summary>
    /// View helpers shared by the screens: system bar insets, paddings, the keyboard, and scroll
    /// shadows.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// The status bar height and the navigation bar height.
        /// </summary>
        public static (int Top, int Bottom) GetSystemInsets(this WindowInsets insets)
        {
            var systemBars = insets?.GetInsets(WindowInsets.Type.SystemBars());
            return (systemBars?.Top ?? 0, systemBars?.Bottom ?? 0);
        }

        public static void SetTopPadding(this View view, int top) => view?.SetPadding(view.PaddingLeft, top, view.PaddingRight, view.PaddingBottom);

        public static void SetBottomPadding(this View view, int bottom) => view?.SetPadding(view.PaddingLeft, view.PaddingTop, view.PaddingRight, bottom);

        public static void HideKeyboard(View view)
        {
            var inputMethodManager = view?.Context.GetSystemService(Context.InputMethodService) as InputMethodManager;
            inputMethodManager?.HideSoftInputFromWindow(view.WindowToken, 0);
        }

        public static void SetCompoundDrawableTintList(TextView textView, ColorStateList tint)
        {
            if (textView != null)
            {
                textView.CompoundDrawableTintList = tint;
            }
        }

        /// <summary>
        /// The instructions are shown when there are any; the view is gone otherwise.
        /// </summary>
        public static void SetLocationInstructions(TextView textView, string instructions)
        {
            if (textView == null)
            {
                return;
            }

            textView.Text = instructions;
            textView.Visibility = string.IsNullOrWhiteSpace(instructions) ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// Shows the status bar over the content, or hides it.
        /// </summary>
        public static void SetStatusBar(this Android.App.Activity activity, bool visible)
        {
            if (activity?.Window != null)
            {
                activity.Window.DecorView.SystemUiVisibility = visible
                    ? StatusBarVisibility.Visible
                    : (StatusBarVisibility) SystemUiFlags.LayoutFullscreen;
            }
        }

        /// <summary>
        /// Each shadow shows while there is more content to scroll to on its side.
        /// </summary>
        public static void UpdateScrollShadows(ScrollView scrollView, View topShadow, View bottomShadow)
        {
            if (scrollView == null)
            {
                return;
            }

            if (topShadow != null)
            {
                topShadow.Visibility = scrollView.CanScrollVertically(-1) ? ViewStates.Visible : ViewStates.Invisible;
            }

            if (bottomShadow != null)
            {
                bottomShadow.Visibility = scrollView.CanScrollVertically(1) ? ViewStates.Visible : ViewStates.Invisible;
            }
        }
    }
}
