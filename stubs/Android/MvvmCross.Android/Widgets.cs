// Stand-in for MvvmCross.DroidX's widgets that the app names: MvxRecyclerView and MvxSwipeRefreshLayout
// as the AndroidX views they extend (the app uses them by type, in layouts and for its view assemblies),
// and the MvvmCross.DroidX.Material namespace that the app imports.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace MvvmCross.DroidX.RecyclerView
{
    [Register("mvvmcross.droidx.recyclerview.MvxRecyclerView")]
    public class MvxRecyclerView : AndroidX.RecyclerView.Widget.RecyclerView
    {
        public MvxRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace MvvmCross.DroidX
{
    [Register("mvvmcross.droidx.MvxSwipeRefreshLayout")]
    public class MvxSwipeRefreshLayout : AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout
    {
        public MvxSwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace MvvmCross.DroidX.Material
{
    /// <summary>The app imports this namespace and calls nothing from it.</summary>
    internal static class Placeholder
    {
    }
}
