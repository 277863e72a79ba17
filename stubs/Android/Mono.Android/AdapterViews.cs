// Stand-in for Android.Widget's adapter views and check boxes: a list view shows one row per item of its
// adapter and a tap on a row is an item click; a spinner shows its selected item, and a tap on it opens
// its choices as rows in a window over the screen, where a tap picks one; a check box toggles when tapped.
using System;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Database
{
    public abstract class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged()
        {
        }
    }
}

namespace Android.Widget
{
    public class CompoundButton : Button
    {
        private bool _checked;

        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _checked = (attrs as XmlAttributeSet)?.Get("checked") == "true";
            Click += (sender, e) => Toggle();
        }

        /// <summary>
        /// A change raises CheckedChange.
        /// </summary>
        public bool Checked
        {
            get => _checked;
            set
            {
                if (_checked != value)
                {
                    _checked = value;
                    CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                }
            }
        }

        public void Toggle() => Checked = !Checked;

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : this(context, null)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public interface IAdapter : IJavaObject
    {
        int Count { get; }

        long GetItemId(int position);

        View GetView(int position, View convertView, ViewGroup parent);

        void RegisterDataSetObserver(DataSetObserver observer);
    }

    public interface IListAdapter : IAdapter
    {
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    /// <summary>
    /// NotifyDataSetChanged tells the view that shows the adapter.
    /// </summary>
    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        private DataSetObserver _observer;

        public abstract int Count { get; }

        public virtual long GetItemId(int position) => position;

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);

        /// <summary>
        /// Only the last observer registered is kept here, unlike Android's BaseAdapter, which
        /// keeps a list and tells every registered observer on NotifyDataSetChanged.
        /// </summary>
        public void RegisterDataSetObserver(DataSetObserver observer) => _observer = observer;

        public void NotifyDataSetChanged() => _observer?.OnChanged();
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public bool PerformItemClick(View view, int position, long id)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
            return ItemClick != null;
        }

        protected void OnItemSelected(View view, int position, long id) => ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, id));

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }

            public View View { get; }

            public int Position { get; }

            public long Id { get; }
        }

        public class ItemSelectedEventArgs : ItemClickEventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id)
            {
            }
        }
    }

    /// <summary>
    /// Shows its adapter's rows; when the adapter's data changes, the rows are asked for again.
    /// </summary>
    public abstract class AdapterView<TAdapter> : AdapterView where TAdapter : class, IAdapter
    {
        private TAdapter _adapter;

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TAdapter Adapter
        {
            get => _adapter;
            set
            {
                _adapter = value;
                _adapter?.RegisterDataSetObserver(new Observer(this));
                OnDataChanged();
            }
        }

        protected abstract void OnDataChanged();

        private sealed class Observer : DataSetObserver
        {
            private readonly AdapterView<TAdapter> _view;

            public Observer(AdapterView<TAdapter> view)
            {
                _view = view;
            }

            public override void OnChanged() => _view.OnDataChanged();
        }
    }

    /// <summary>
    /// One row per item, each a view of the adapter (given back to it for reuse); a tap on a row
    /// raises ItemClick.
    /// </summary>
    public class ListView : AdapterView<IListAdapter>
    {
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Every item gets a row view here, not only those that fit on screen as in Android's
        /// ListView, so GetView runs once per item on each data change.
        /// </summary>
        protected override void OnDataChanged()
        {
            var count = Adapter?.Count ?? 0;
            for (var position = 0; position < count; position++)
            {
                var old = GetChildAt(position);
                var row = Adapter.GetView(position, old, this);
                if (row == old)
                {
                    continue;
                }

                if (old != null)
                {
                    RemoveViewAt(position);
                }

                row.Click += OnRowClick;
                AddView(row, position);
            }

            while (ChildCount > count)
            {
                RemoveViewAt(ChildCount - 1);
            }
        }

        private void OnRowClick(object sender, EventArgs e)
        {
            var position = Children.ToList().IndexOf((View)sender);
            if (position >= 0)
            {
                PerformItemClick((View)sender, position, Adapter.GetItemId(position));
            }
        }
    }

    /// <summary>
    /// Shows the selected item (the first until another is picked). A tap opens the choices, the
    /// adapter's drop-down views, as rows of a window over the screen; a tap on a row picks that
    /// item, closes the window and raises ItemSelected when the selection changed.
    /// </summary>
    public class Spinner : AdapterView<ISpinnerAdapter>
    {
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Click += (sender, e) => ShowChoices();
        }

        public int SelectedItemPosition { get; private set; } = -1;

        public View SelectedView => GetChildAt(0);

        /// <summary>
        /// Changing the selection here raises no ItemSelected, unlike Android, where a changed
        /// selection reaches the listener after layout, the first one after an adapter is set
        /// included; here only a pick in ShowChoices raises it.
        /// </summary>
        public void SetSelection(int position)
        {
            SelectedItemPosition = position;
            OnDataChanged();
        }

        protected override void OnDataChanged()
        {
            var count = Adapter?.Count ?? 0;
            if (SelectedItemPosition >= count || SelectedItemPosition < 0)
            {
                SelectedItemPosition = count > 0 ? 0 : -1;
            }

            var old = GetChildAt(0);
            var shown = SelectedItemPosition < 0 ? null : Adapter.GetView(SelectedItemPosition, old, this);
            if (shown != old)
            {
                RemoveAllViews();
                if (shown != null)
                {
                    AddView(shown);
                }
            }
        }

        private void ShowChoices()
        {
            var count = Adapter?.Count ?? 0;
            // The choices open in a dialog window here, whereas Android's Spinner opens them in a
            // drop-down popup by default.
            var dialog = new Android.App.Dialog(Context);
            var rows = new LinearLayout(Context);
            for (var position = 0; position < count; position++)
            {
                var row = Adapter.GetDropDownView(position, null, rows);
                var picked = position;
                row.Click += (sender, e) =>
                {
                    dialog.Dismiss();
                    if (picked != SelectedItemPosition)
                    {
                        SetSelection(picked);
                        OnItemSelected(SelectedView, picked, Adapter.GetItemId(picked));
                    }
                };
                rows.AddView(row);
            }

            dialog.SetContentView(rows);
            dialog.Show();
        }
    }
}
