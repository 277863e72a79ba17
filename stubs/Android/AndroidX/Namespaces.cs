// Stand-in for AndroidX and Material namespaces that the apps import without calling anything in them,
// and for widget types they only name in typeof: each namespace holds a placeholder or a plain view.
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidX.Transition
{
    internal static class Placeholder
    {
    }
}

namespace AndroidX.Collection
{
    internal static class Placeholder
    {
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace AndroidX.ViewPager.Widget
{
    public class ViewPager : ViewGroup
    {
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace Google.Android.Material.Navigation
{
    public class NavigationView : FrameLayout
    {
        public NavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace Google.Android.Material.FloatingActionButton
{
    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace Google.Android.Material.Button
{
    internal static class Placeholder
    {
    }
}

namespace Google.Android.Material.BottomNavigation
{
    internal static class Placeholder
    {
    }
}

namespace Google.Android.Material.Card
{
    internal static class Placeholder
    {
    }
}

namespace Google.Android.Material.Dialog
{
    internal static class Placeholder
    {
    }
}

namespace Google.Android.Material.TextView
{
    internal static class Placeholder
    {
    }
}
