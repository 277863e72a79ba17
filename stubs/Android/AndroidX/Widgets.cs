// Stand-in for the AndroidX layouts and widgets (ConstraintLayout with Group, CoordinatorLayout,
// SwipeRefreshLayout, NestedScrollView, the AppCompat widgets and Toolbar): plain view groups and
// views. A constraint Group passes its visibility on to the views it references, and a
// SwipeRefreshLayout keeps its refreshing state and raises Refresh when pulled down.
using System;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidX.ConstraintLayout.Widget
{
    public class ConstraintLayout : ViewGroup
    {
        protected ConstraintLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ConstraintLayout(Context context) : this(context, null)
        {
        }

        public ConstraintLayout(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public ConstraintLayout(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public ConstraintLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
            }

            public float HorizontalBias { get; set; } = 0.5f;
        }
    }

    /// <summary>
    /// Shows or hides the views named by app:constraint_referenced_ids together with itself.
    /// </summary>
    public class Group : View
    {
        private readonly int[] _referencedIds;

        public Group(Context context) : this(context, null)
        {
        }

        public Group(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var ids = attrs?.GetAttributeValue("http://schemas.android.com/apk/res-auto", "constraint_referenced_ids") ?? string.Empty;
            _referencedIds = ids.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(name => ResourceTable.IdFor("id", name, true))
                .ToArray();
        }

        public override ViewStates Visibility
        {
            get => base.Visibility;
            set
            {
                base.Visibility = value;
                Apply();
            }
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            Apply();
        }

        private void Apply()
        {
            if (ParentView is not { } parent)
            {
                return;
            }

            foreach (var id in _referencedIds)
            {
                if (parent.FindViewById(id) is { } view)
                {
                    view.Visibility = base.Visibility;
                }
            }
        }
    }
}

namespace AndroidX.CoordinatorLayout.Widget
{
    public class CoordinatorLayout : ViewGroup
    {
        protected CoordinatorLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public CoordinatorLayout(Context context) : this(context, null)
        {
        }

        public CoordinatorLayout(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public CoordinatorLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr, 0)
        {
        }

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
            }

            /// <summary>
            /// The behavior is only stored and never called, whereas the real CoordinatorLayout
            /// hands layout, touch and scroll events to it.
            /// </summary>
            public Behavior Behavior { get; set; }
        }

        public abstract class Behavior : Java.Lang.Object
        {
            protected Behavior()
            {
            }

            protected Behavior(Context context, IAttributeSet attrs)
            {
            }
        }
    }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        protected SwipeRefreshLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public SwipeRefreshLayout(Context context) : this(context, null)
        {
        }

        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs, 0, 0)
        {
        }

        public bool Refreshing { get; set; }

        public event EventHandler Refresh;

        /// <summary>
        /// A pull down the list (a downward swipe) starts a refresh.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    _swipeStartY = e.GetY();
                    break;
                // Any release lower than the press starts a refresh, however short the pull; the
                // real layout needs a pull past a set distance, and only while its child cannot
                // scroll further up.
                case MotionEventActions.Up when Enabled && !Refreshing && e.GetY() > _swipeStartY:
                    Refreshing = true;
                    Refresh?.Invoke(this, EventArgs.Empty);
                    break;
            }

            return true;
        }

        private float _swipeStartY;
    }
}

namespace AndroidX.Core.Widget
{
    public class NestedScrollView : ScrollView
    {
        protected NestedScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public NestedScrollView(Context context) : this(context, null)
        {
        }

        public NestedScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class AppCompatTextView : TextView
    {
        protected AppCompatTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public AppCompatTextView(Context context) : this(context, null)
        {
        }

        public AppCompatTextView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public AppCompatTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }
    }

    public class AppCompatEditText : EditText
    {
        protected AppCompatEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public AppCompatEditText(Context context) : this(context, null)
        {
        }

        public AppCompatEditText(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public AppCompatEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }
    }

    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : this(context, null)
        {
        }

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs, 0, 0)
        {
        }

        /// <summary>
        /// The title is only kept, with no view added to show it, unlike the real Toolbar, which
        /// draws it in a text view of its own.
        /// </summary>
        public string Title { get; set; }
    }
}
