// Stand-in for AndroidX RecyclerView: after the adapter is set or reports a change, the list lays
// itself out on the main loop: every item gets a view holder (reused by position when its view type
// is unchanged, else made by OnCreateViewHolder) that is bound with OnBindViewHolder and whose view
// becomes a child of the list. All items are laid out, as on a very tall screen; scrolling and item
// decorations draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        public const int NoPosition = -1;

        private readonly List<ViewHolder> _holders = new List<ViewHolder>();
        private readonly List<ItemDecoration> _decorations = new List<ItemDecoration>();
        private Adapter _adapter;
        private bool _layoutPending;

        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public RecyclerView(Context context) : this(context, null)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr, 0)
        {
        }

        private LayoutManager _layoutManager;

        public bool NestedScrollingEnabled { get; set; } = true;

        /// <summary>
        /// Only stores the manager: items are laid out without one, whereas the real RecyclerView
        /// lays out nothing until a layout manager is set.
        /// </summary>
        public void SetLayoutManager(LayoutManager layout) => _layoutManager = layout;

        public Adapter GetAdapter() => _adapter;

        public void SetAdapter(Adapter adapter) => SwapAdapter(adapter, false);

        /// <summary>
        /// The old adapter's holders are dropped; the new adapter's items are laid out on the main loop.
        /// </summary>
        public void SwapAdapter(Adapter adapter, bool removeAndRecycleExistingViews)
        {
            _adapter?.Observers.Remove(this);
            foreach (var holder in _holders)
            {
                _adapter?.OnViewRecycled(holder);
            }

            _holders.Clear();
            RemoveAllViews();
            _adapter = adapter;
            _adapter?.Observers.Add(this);
            RequestItemLayout();
        }

        public void AddItemDecoration(ItemDecoration decor) => _decorations.Add(decor);

        public void RemoveItemDecorationAt(int index) => _decorations.RemoveAt(index);

        /// <summary>
        /// Does nothing here; the real RecyclerView asks its layout manager to scroll so that the
        /// item at that position is shown.
        /// </summary>
        public void ScrollToPosition(int position)
        {
        }

        public int GetChildAdapterPosition(View child) => FindContainingViewHolder(child)?.AdapterPosition ?? NoPosition;

        /// <summary>
        /// Matches only an item's own view, so a view nested inside an item gives null; the real
        /// method walks up the parents to the item view that holds it.
        /// </summary>
        public ViewHolder FindContainingViewHolder(View view) => _holders.FirstOrDefault(h => h.ItemView == view);

        internal void RequestItemLayout()
        {
            if (_layoutPending)
            {
                return;
            }

            _layoutPending = true;
            new Handler(Looper.MainLooper).Post(LayoutItems);
        }

        private void LayoutItems()
        {
            _layoutPending = false;
            var adapter = _adapter;
            if (adapter == null)
            {
                return;
            }

            var count = adapter.ItemCount;
            for (var position = 0; position < count; position++)
            {
                var viewType = adapter.GetItemViewType(position);
                var holder = position < _holders.Count && _holders[position].ItemViewType == viewType ? _holders[position] : null;
                if (holder == null)
                {
                    holder = adapter.OnCreateViewHolder(this, viewType);
                    holder.ItemViewType = viewType;
                    if (position < _holders.Count)
                    {
                        Recycle(position);
                        _holders.Insert(position, holder);
                    }
                    else
                    {
                        _holders.Add(holder);
                    }

                    holder.ItemView.ParentView?.RemoveView(holder.ItemView);
                    AddView(holder.ItemView, position, holder.ItemView.LayoutParameters ?? new MarginLayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent));
                }

                holder.AdapterPosition = position;
                adapter.OnBindViewHolder(holder, position, new List<Java.Lang.Object>());
            }

            while (_holders.Count > count)
            {
                Recycle(_holders.Count - 1);
            }
        }

        private void Recycle(int position)
        {
            var holder = _holders[position];
            _holders.RemoveAt(position);
            RemoveView(holder.ItemView);
            holder.AdapterPosition = NoPosition;
            _adapter?.OnViewRecycled(holder);
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> Observers = new List<RecyclerView>();

            protected Adapter()
            {
            }

            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public abstract int ItemCount { get; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public virtual void OnBindViewHolder(ViewHolder holder, int position, IList<Java.Lang.Object> payloads) => OnBindViewHolder(holder, position);

            public virtual int GetItemViewType(int position) => 0;

            public virtual void OnViewRecycled(Java.Lang.Object holder)
            {
            }

            public void NotifyDataSetChanged() => Changed();

            private void Changed()
            {
                foreach (var recyclerView in Observers.ToList())
                {
                    recyclerView.RequestItemLayout();
                }
            }
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView ?? throw new Java.Lang.IllegalArgumentException("itemView may not be null");
            }

            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public View ItemView { get; }

            public int AdapterPosition { get; internal set; } = NoPosition;

            public int ItemViewType { get; internal set; }
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
            public virtual void OnDraw(Canvas c, RecyclerView parent, State state)
            {
            }

            public virtual void OnDrawOver(Canvas c, RecyclerView parent, State state)
            {
            }
        }

        public class State : Java.Lang.Object
        {
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false)
        {
        }

        /// <summary>
        /// reverseLayout is ignored and orientation is only stored, while the real
        /// LinearLayoutManager lays items out in that direction and, when reversed, from the end.
        /// </summary>
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            Orientation = orientation;
        }

        public int Orientation { get; set; }
    }
}
