// Stand-in for Android.Views: a view tree that keeps its state (id, visibility, enabled, alpha, layout
// params, background, tags) and raises its events (click, touch, focus, layout, attach). Measuring, layout
// passes, drawing and animation do nothing: sizes stay 0.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Content.Res;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    [Flags]
    public enum GravityFlags
    {
        Left = 3,
        Right = 5,
        Top = 48,
        Bottom = 80,
        Center = 17
    }

    [Flags]
    public enum SystemUiFlags
    {
        LayoutStable = 256,
        LayoutFullscreen = 1024
    }

    public enum StatusBarVisibility
    {
        Visible = 0
    }

    [Flags]
    public enum SoftInput
    {
        AdjustResize = 16
    }

    public enum Keycode
    {
        Enter = 66
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2
    }

    /// <summary>
    /// A key press; there is no keyboard here, so none is ever made.
    /// </summary>
    public class KeyEvent : Java.Lang.Object
    {
        private KeyEvent()
        {
        }

        public Keycode KeyCode { get; }
    }

    /// <summary>
    /// A touch, as the host runner's gestures make them (there is no touch screen); the view's
    /// coordinates are the screen's.
    /// </summary>
    public class MotionEvent : Java.Lang.Object
    {
        private MotionEvent()
        {
        }

        public MotionEventActions Action { get; private set; }

        public float RawX { get; private set; }

        private float _y;

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) =>
            new MotionEvent { Action = action, RawX = x, _y = y };

        public float GetX() => RawX;

        public float GetY() => _y;
    }

    public class ViewOutlineProvider : Java.Lang.Object
    {
        public static readonly ViewOutlineProvider Background = new ViewOutlineProvider();
    }

    /// <summary>
    /// A view with no drawing: its state and events are real, its size is 0.
    /// </summary>
    public class View : Java.Lang.Object
    {
        private ViewStates _visibility = ViewStates.Visible;
        private bool _enabled = true;
        private bool _attached;
        private bool _focused;
        private Dictionary<int, object> _keyedTags;
        private IOnClickListener _onClickListener;
        private EventHandler _click;
        private IOnApplyWindowInsetsListener _insetsListener;
        private ViewPropertyAnimator _animator;

        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public View(Context context) : this(context, null)
        {
        }

        public View(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            Context = context;
            if (attrs is XmlAttributeSet xml)
            {
                ApplyAttributes(xml);
            }
        }

        /// <summary>
        /// Only these attributes are read, so padding, focusable and other XML attributes have no
        /// effect here; Android's View constructor applies them.
        /// </summary>
        private void ApplyAttributes(XmlAttributeSet attrs)
        {
            if (attrs.Get("id") is { } id)
            {
                Id = ResourceTable.Reference(id);
            }

            _visibility = attrs.Get("visibility") switch
            {
                "invisible" => ViewStates.Invisible,
                "gone" => ViewStates.Gone,
                _ => ViewStates.Visible
            };
            _enabled = attrs.Get("enabled") != "false";
            if (attrs.Get("alpha") is { } alpha)
            {
                Alpha = ResourceTable.Dimension(alpha);
            }

            if (attrs.Get("clickable") is { } clickable)
            {
                Clickable = clickable == "true";
            }

            if (attrs.Get("tag") is { } tag)
            {
                Tag = new Java.Lang.String(ResourceTable.Resolve(tag));
            }

            if (attrs.Get("background") is { } background)
            {
                Background = Drawable.FromValue(Context.Resources, background);
            }
        }

        public Context Context { get; }

        public Android.Content.Res.Resources Resources => Context.Resources;

        public virtual int Id { get; set; } = -1;

        public IViewParent Parent => ParentView;

        internal ViewGroup ParentView { get; set; }

        public View RootView
        {
            get
            {
                var view = this;
                while (view.ParentView != null)
                {
                    view = view.ParentView;
                }

                return view;
            }
        }

        public virtual ViewStates Visibility
        {
            get => _visibility;
            set => _visibility = value;
        }

        public virtual bool Enabled
        {
            get => _enabled;
            set => _enabled = value;
        }

        public bool Clickable { get; set; }

        public bool Focusable { get; set; }

        public bool FocusableInTouchMode { get; set; }

        /// <summary>
        /// This is true only while this view itself holds focus; on Android, HasFocus is also true
        /// when a descendant holds it.
        /// </summary>
        public bool HasFocus => _focused;

        public bool IsAttachedToWindow => _attached;

        public float Alpha { get; set; } = 1f;

        public float Elevation { get; set; }

        public float TranslationX { get; set; }

        public float ScaleX { get; set; } = 1f;

        public float ScaleY { get; set; } = 1f;

        public float PivotX { get; set; }

        public float PivotY { get; set; }

        public float Rotation { get; set; }

        public float GetX() => Left + TranslationX;

        public float GetY() => Top;

        public int Left { get; set; }

        public int Top { get; set; }

        public int Right { get; set; }

        public int Bottom { get; set; }

        public int Width => Right - Left;

        public int Height => Bottom - Top;

        /// <summary>
        /// Measured sizes here are always the laid-out sizes; on Android they are whatever the last
        /// Measure set, which can differ from the layout.
        /// </summary>
        public int MeasuredWidth => Width;

        public int MeasuredHeight => Height;

        public int PaddingLeft { get; private set; }

        public int PaddingTop { get; private set; }

        public int PaddingRight { get; private set; }

        public int PaddingBottom { get; private set; }

        public bool ClipToOutline { get; set; }

        public ViewOutlineProvider OutlineProvider { get; set; }

        public string TransitionName { get; set; }

        public Java.Lang.Object Tag { get; set; }

        public Drawable Background { get; set; }

        public StatusBarVisibility SystemUiVisibility { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        /// <summary>
        /// The token of the window the view is on; null while it is on none.
        /// </summary>
        public IBinder WindowToken => _attached ? WindowBinder : null;

        /// <summary>
        /// Every attached view gets this one token, whatever window it is on; on Android each
        /// window has its own token.
        /// </summary>
        private static readonly IBinder WindowBinder = new Binder();

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        /// <summary>
        /// The height is dropped; Android keeps it as a lower bound for the view's measured height.
        /// </summary>
        public void SetMinimumHeight(int minHeight)
        {
        }

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        /// <summary>
        /// Stand-in storage for objects that the AndroidX libraries keep on a view (the NavController
        /// of a navigation host).
        /// </summary>
        internal object GetInternalTag(string key) => _keyedTags != null && _keyedTags.TryGetValue(key.GetHashCode() ^ 0x5a5a, out var value) ? value : null;

        internal void SetInternalTag(string key, object value) => (_keyedTags ??= new Dictionary<int, object>())[key.GetHashCode() ^ 0x5a5a] = value;

        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        public View FindViewById(int id) => id == -1 ? null : FindViewTraversal(id);

        internal virtual View FindViewTraversal(int id) => Id == id ? this : null;

        /// <summary>
        /// Runs the action on the main thread's loop.
        /// </summary>
        public bool Post(Action action) => new Handler(Looper.MainLooper).Post(action);

        public void RequestLayout()
        {
        }

        /// <summary>
        /// Nothing is measured, so all content fits: there is nothing to scroll to.
        /// </summary>
        public bool CanScrollVertically(int direction) => false;

        public void Invalidate()
        {
        }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
        }

        public void Layout(int l, int t, int r, int b)
        {
            Left = l;
            Top = t;
            Right = r;
            Bottom = b;
        }

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        public void Draw(Canvas canvas)
        {
        }

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
        }

        /// <summary>
        /// Visibility and Enabled are not checked here, so a hidden or disabled view can take
        /// focus; on Android such a view refuses it.
        /// </summary>
        public bool RequestFocus()
        {
            if (!Focusable && this is not Android.Widget.EditText)
            {
                return false;
            }

            if (RootView.FindFocus() is { } focused && focused != this)
            {
                focused.SetFocused(false);
            }

            SetFocused(true);
            return true;
        }

        public View FindFocus() => _focused ? this : (this as ViewGroup)?.Children.Select(c => c.FindFocus()).FirstOrDefault(f => f != null);

        private void SetFocused(bool focused)
        {
            if (_focused == focused)
            {
                return;
            }

            _focused = focused;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(focused));
        }

        public event EventHandler<FocusChangeEventArgs> FocusChange;

        /// <summary>
        /// Click handlers make the view clickable, as SetOnClickListener does.
        /// </summary>
        public event EventHandler Click
        {
            add
            {
                Clickable = true;
                _click += value;
            }
            remove => _click -= value;
        }

        public event EventHandler<TouchEventArgs> Touch;

        public event EventHandler<LayoutChangeEventArgs> LayoutChange;

        public event EventHandler<ScrollChangeEventArgs> ScrollChange;

        public event EventHandler<ViewAttachedToWindowEventArgs> ViewAttachedToWindow;

        public event EventHandler<ViewDetachedFromWindowEventArgs> ViewDetachedFromWindow;

        public void SetOnClickListener(IOnClickListener listener)
        {
            Clickable = true;
            _onClickListener = listener;
        }

        public void SetOnTouchListener(IOnTouchListener listener) => _onTouchListener = listener;

        private IOnTouchListener _onTouchListener;

        public bool HasOnClickListeners => _click != null || _onClickListener != null;

        /// <summary>
        /// Raises Click and the click listener; false when there is neither.
        /// </summary>
        public virtual bool PerformClick()
        {
            // The listener and the Click handlers are kept apart and both run. In Xamarin.Android
            // the Click event is carried by a click listener, so SetOnClickListener replaces the
            // handlers.
            var listener = _onClickListener;
            var click = _click;
            listener?.OnClick(this);
            click?.Invoke(this, EventArgs.Empty);
            return listener != null || click != null;
        }

        public virtual bool OnTouchEvent(MotionEvent e) => false;

        /// <summary>
        /// A touch goes to the touch listener and the Touch handlers first; when none handles it, to
        /// OnTouchEvent.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            // Enabled is not checked; Android skips the touch listener of a disabled view.
            if (_onTouchListener?.OnTouch(this, e) == true)
            {
                return true;
            }

            var args = new TouchEventArgs(true, e);
            Touch?.Invoke(this, args);
            return (Touch != null && args.Handled) || OnTouchEvent(e);
        }

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        public void SetOnApplyWindowInsetsListener(IOnApplyWindowInsetsListener listener) => _insetsListener = listener;

        public virtual WindowInsets OnApplyWindowInsets(WindowInsets insets) => insets;

        public virtual WindowInsets DispatchApplyWindowInsets(WindowInsets insets) =>
            _insetsListener != null ? _insetsListener.OnApplyWindowInsets(this, insets) : OnApplyWindowInsets(insets);

        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root);

        /// <summary>
        /// The view's one animator, as on Android: a listener set on it stays for later animations.
        /// </summary>
        public ViewPropertyAnimator Animate() => _animator ??= new ViewPropertyAnimator(this);

        protected virtual void OnAttachedToWindow()
        {
        }

        protected virtual void OnDetachedFromWindow()
        {
        }

        internal virtual void DispatchAttachedToWindow()
        {
            if (_attached)
            {
                return;
            }

            _attached = true;
            OnAttachedToWindow();
            ViewAttachedToWindow?.Invoke(this, new ViewAttachedToWindowEventArgs(this));
        }

        internal virtual void DispatchDetachedFromWindow()
        {
            if (!_attached)
            {
                return;
            }

            _attached = false;
            OnDetachedFromWindow();
            ViewDetachedFromWindow?.Invoke(this, new ViewDetachedFromWindowEventArgs(this));
        }

        internal void RaiseScrollChange() => ScrollChange?.Invoke(this, new ScrollChangeEventArgs());

        public interface IOnClickListener : IJavaObject
        {
            void OnClick(View v);
        }

        public interface IOnTouchListener : IJavaObject
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public interface IOnApplyWindowInsetsListener : IJavaObject
        {
            WindowInsets OnApplyWindowInsets(View v, WindowInsets insets);
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus)
            {
                HasFocus = hasFocus;
            }

            public bool HasFocus { get; }
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }

            public MotionEvent Event { get; }
        }

        /// <summary>
        /// No layout pass runs here, so this is never raised.
        /// </summary>
        public class LayoutChangeEventArgs : EventArgs
        {
            private LayoutChangeEventArgs()
            {
            }

            public int Top { get; }

            public int Bottom { get; }
        }

        public class ScrollChangeEventArgs : EventArgs
        {
        }

        public class ViewAttachedToWindowEventArgs : EventArgs
        {
            public ViewAttachedToWindowEventArgs(View attachedView)
            {
                AttachedView = attachedView;
            }

            public View AttachedView { get; }
        }

        public class ViewDetachedFromWindowEventArgs : EventArgs
        {
            public ViewDetachedFromWindowEventArgs(View detachedView)
            {
                DetachedView = detachedView;
            }

            public View DetachedView { get; }
        }

        public static class MeasureSpec
        {
            public static int GetSize(int measureSpec) => measureSpec & 0x3fffffff;

            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode) (measureSpec & unchecked((int) 0xc0000000));

            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3fffffff) | (int) mode;
        }
    }

    public enum MeasureSpecMode
    {
        Exactly = 1073741824,
        AtMost = -2147483648
    }

    public interface IViewParent : IJavaObject
    {
    }

    /// <summary>
    /// A view holding children in order; adding to or removing from an attached group attaches or
    /// detaches the child's tree.
    /// </summary>
    public class ViewGroup : View, IViewParent
    {
        private readonly List<View> _children = new List<View>();

        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ViewGroup(Context context) : this(context, null)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            if ((attrs as XmlAttributeSet)?.Get("animateLayoutChanges") == "true")
            {
                LayoutTransition = new Android.Animation.LayoutTransition();
            }
        }

        internal IReadOnlyList<View> Children => _children;

        public int ChildCount => _children.Count;

        public Android.Animation.LayoutTransition LayoutTransition { get; set; }

        public void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
        }

        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        public void AddView(View child) => AddView(child, -1, child.LayoutParameters ?? GenerateDefaultLayoutParams());

        public void AddView(View child, int index) => AddView(child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams());

        public void AddView(View child, LayoutParams layoutParams) => AddView(child, -1, layoutParams);

        public virtual void AddView(View child, int index, LayoutParams layoutParams)
        {
            if (child.ParentView != null)
            {
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }

            child.LayoutParameters = layoutParams;
            child.ParentView = this;
            // An index past the end appends the child here; Android throws
            // IndexOutOfBoundsException for it.
            if (index < 0 || index > _children.Count)
            {
                _children.Add(child);
            }
            else
            {
                _children.Insert(index, child);
            }

            if (IsAttachedToWindow)
            {
                child.DispatchAttachedToWindow();
            }
        }

        public virtual void RemoveView(View view)
        {
            var index = _children.IndexOf(view);
            if (index >= 0)
            {
                RemoveViewAt(index);
            }
        }

        public void RemoveViewAt(int index)
        {
            var child = _children[index];
            _children.RemoveAt(index);
            child.ParentView = null;
            if (child.IsAttachedToWindow)
            {
                child.DispatchDetachedFromWindow();
            }

        }

        public void RemoveAllViews()
        {
            while (_children.Count > 0)
            {
                RemoveViewAt(_children.Count - 1);
            }
        }

        /// <summary>
        /// This gives a MarginLayoutParams; Android's base ViewGroup gives a plain LayoutParams,
        /// both here and in GenerateLayoutParams.
        /// </summary>
        protected virtual LayoutParams GenerateDefaultLayoutParams() => new MarginLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

        public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new MarginLayoutParams(Context, attrs);

        internal override View FindViewTraversal(int id)
        {
            if (Id == id)
            {
                return this;
            }

            foreach (var child in _children.ToList())
            {
                if (child.FindViewTraversal(id) is { } found)
                {
                    return found;
                }
            }

            return null;
        }

        internal override void DispatchAttachedToWindow()
        {
            base.DispatchAttachedToWindow();
            foreach (var child in _children.ToList())
            {
                child.DispatchAttachedToWindow();
            }
        }

        internal override void DispatchDetachedFromWindow()
        {
            foreach (var child in _children.ToList())
            {
                child.DispatchDetachedFromWindow();
            }

            base.DispatchDetachedFromWindow();
        }

        public override WindowInsets DispatchApplyWindowInsets(WindowInsets insets)
        {
            var result = base.DispatchApplyWindowInsets(insets);
            if (result != null && !result.IsConsumed)
            {
                foreach (var child in _children.ToList())
                {
                    child.DispatchApplyWindowInsets(result);
                }
            }

            return result;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public LayoutParams(Context c, IAttributeSet attrs)
            {
                var xml = attrs as XmlAttributeSet;
                Width = Size(xml?.Get("layout_width"));
                Height = Size(xml?.Get("layout_height"));
            }

            public int Width { get; set; }

            public int Height { get; set; }

            private static int Size(string value) => value switch
            {
                null => WrapContent,
                "match_parent" => MatchParent,
                "fill_parent" => MatchParent,
                "wrap_content" => WrapContent,
                _ => (int) ResourceTable.Dimension(value)
            };
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public MarginLayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                if (attrs is not XmlAttributeSet xml)
                {
                    return;
                }

                // Here a side attribute overrides layout_margin. On Android, layout_margin, when
                // set, applies to all four sides and the side attributes are ignored.
                var all = ResourceTable.Dimension(xml.Get("layout_margin"));
                LeftMargin = (int) (xml.Get("layout_marginLeft") is { } l ? ResourceTable.Dimension(l) : xml.Get("layout_marginStart") is { } s ? ResourceTable.Dimension(s) : all);
                RightMargin = (int) (xml.Get("layout_marginRight") is { } r ? ResourceTable.Dimension(r) : xml.Get("layout_marginEnd") is { } e ? ResourceTable.Dimension(e) : all);
                TopMargin = (int) (xml.Get("layout_marginTop") is { } t ? ResourceTable.Dimension(t) : all);
                BottomMargin = (int) (xml.Get("layout_marginBottom") is { } b ? ResourceTable.Dimension(b) : all);
            }

            public int LeftMargin { get; set; }

            public int TopMargin { get; set; }

            public int RightMargin { get; set; }

            public int BottomMargin { get; set; }
        }
    }

    /// <summary>
    /// Property animations end at once: on the next turn of the main loop the target values are set
    /// and the listener and end action are told the animation ran.
    /// </summary>
    public class ViewPropertyAnimator : Java.Lang.Object
    {
        private readonly View _view;
        private readonly List<Action> _changes = new List<Action>();
        private Android.Animation.Animator.IAnimatorListener _listener;
        private Action _endAction;
        private bool _scheduled;

        internal ViewPropertyAnimator(View view)
        {
            _view = view;
        }

        public ViewPropertyAnimator Alpha(float value) => Change(() => _view.Alpha = value);

        public ViewPropertyAnimator TranslationX(float value) => Change(() => _view.TranslationX = value);

        public ViewPropertyAnimator SetDuration(long duration) => this;

        public ViewPropertyAnimator SetListener(Android.Animation.Animator.IAnimatorListener listener)
        {
            _listener = listener;
            return this;
        }

        public void Start() => Schedule();

        private ViewPropertyAnimator Change(Action change)
        {
            _changes.Add(change);
            Schedule();
            return this;
        }

        private void Schedule()
        {
            if (_scheduled)
            {
                return;
            }

            _scheduled = true;
            _view.Post(Run);
        }

        private void Run()
        {
            _scheduled = false;
            var changes = _changes.ToList();
            _changes.Clear();
            // The listener gets null for the animator; Android passes the ValueAnimator that runs
            // the animation.
            _listener?.OnAnimationStart(null);
            foreach (var change in changes)
            {
                change();
            }

            _listener?.OnAnimationEnd(null);
            _endAction?.Invoke();
        }
    }

    public class WindowInsets : Java.Lang.Object
    {
        public static readonly WindowInsets Consumed = new WindowInsets(0, 0, 0, 0, true);

        internal WindowInsets(int left, int top, int right, int bottom, bool consumed = false)
        {
            SystemWindowInsetLeft = left;
            SystemWindowInsetTop = top;
            SystemWindowInsetRight = right;
            SystemWindowInsetBottom = bottom;
            IsConsumed = consumed;
        }

        public int SystemWindowInsetLeft { get; }

        public int SystemWindowInsetTop { get; }

        public int SystemWindowInsetRight { get; }

        public int SystemWindowInsetBottom { get; }

        public bool IsConsumed { get; }

        public WindowInsets ConsumeSystemWindowInsets() => Consumed;

        /// <summary>
        /// The type mask is ignored, so every mask gives the system window insets; Android gives
        /// only the insets of the requested types.
        /// </summary>
        public Insets GetInsets(int typeMask) => Insets.Of(SystemWindowInsetLeft, SystemWindowInsetTop, SystemWindowInsetRight, SystemWindowInsetBottom);

        public static class Type
        {
            public static int StatusBars() => 1;

            public static int NavigationBars() => 2;

            public static int SystemBars() => StatusBars() | NavigationBars();
        }
    }

    /// <summary>
    /// An activity's or dialog's window: a decor view holding the content frame.
    /// </summary>
    public class Window : Java.Lang.Object
    {
        internal Window(Context context)
        {
            DecorView = new Android.Widget.FrameLayout(context);
            ContentView = new Android.Widget.FrameLayout(context) { Id = Android.Resource.Id.Content };
            ((ViewGroup) DecorView).AddView(ContentView);
        }

        public View DecorView { get; }

        internal Android.Widget.FrameLayout ContentView { get; }

        /// <summary>
        /// The setting is neither kept nor acted on; on Android, false lets the content lay out
        /// behind the system bars.
        /// </summary>
        public void SetDecorFitsSystemWindows(bool decorFitsSystemWindows)
        {
        }
    }

    public interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
    }

    public interface IMenu : IJavaObject
    {
    }
}
