// Stand-in for MvvmCross's bindable Android lists: MvxListView and MvxSpinner with their MvxAdapter, which
// makes a row for each item of ItemsSource from the layout that the view's MvxItemTemplate (a spinner's
// choices: MvxDropDownItemTemplate) names, binds the row to its item and follows the collection's changes.
// A list runs its ItemClick command with the tapped item.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MvvmCross.Platforms.Android.Binding.Views
{
    /// <summary>A row: the item template bound to its item, the row's data context.</summary>
    public class MvxListItemView : FrameLayout, IMvxAndroidBindingContextOwner
    {
        /// <summary>
        /// A row sets its DataContext before BindingInflate, so each binding that the template
        /// registers takes the item at once. The adapter reuses a row only when its template
        /// matches, and it refreshes on the main loop whenever the items collection changes.
        /// </summary>
        private readonly MvxBindingContext _bindingContext = new MvxBindingContext();

        public MvxListItemView(Context context, int templateId, object dataContext) : base(context)
        {
            TemplateId = templateId;
            DataContext = dataContext;
            this.BindingInflate(templateId, this);
        }

        public int TemplateId { get; }

        public IMvxBindingContext BindingContext => _bindingContext;

        public object DataContext
        {
            get => _bindingContext.DataContext;
            set => _bindingContext.DataContext = value;
        }
    }

    public class MvxAdapter : BaseAdapter
    {
        private readonly Context _context;
        private IEnumerable _itemsSource;

        public MvxAdapter(Context context)
        {
            _context = context;
        }

        public int ItemTemplateId { get; set; }

        public int DropDownItemTemplateId { get; set; }

        /// <summary>The items; a collection that reports its changes is followed.</summary>
        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                if (_itemsSource is INotifyCollectionChanged old)
                    old.CollectionChanged -= OnCollectionChanged;
                _itemsSource = value;
                if (_itemsSource is INotifyCollectionChanged changing)
                    changing.CollectionChanged += OnCollectionChanged;
                NotifyDataSetChanged();
            }
        }

        public override int Count => _itemsSource?.Cast<object>().Count() ?? 0;

        public object GetRawItem(int position) => _itemsSource?.Cast<object>().ElementAtOrDefault(position);

        public int GetPosition(object item) => _itemsSource?.Cast<object>().ToList().IndexOf(item) ?? -1;

        public override View GetView(int position, View convertView, ViewGroup parent) => GetBindableView(convertView, GetRawItem(position), ItemTemplateId);

        public override View GetDropDownView(int position, View convertView, ViewGroup parent) =>
            GetBindableView(convertView, GetRawItem(position), DropDownItemTemplateId != 0 ? DropDownItemTemplateId : ItemTemplateId);

        /// <summary>A row of the template for the item; a row of the same template is reused.</summary>
        protected virtual View GetBindableView(View convertView, object dataContext, int templateId)
        {
            if (convertView is MvxListItemView row && row.TemplateId == templateId)
            {
                row.DataContext = dataContext;
                return row;
            }

            return new MvxListItemView(_context, templateId, dataContext);
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var looper = Looper.MainLooper;
            if (looper == null || looper.IsCurrentThread)
                NotifyDataSetChanged();
            else
                new Handler(looper).Post(NotifyDataSetChanged);
        }
    }

    internal static class MvxAttributeHelpers
    {
        private const string AppNamespace = "http://schemas.android.com/apk/res-auto";

        /// <summary>The layout id that a view's template attribute names (@layout/name), or 0.</summary>
        public static int ReadTemplateId(IAttributeSet attrs, string name) => global::Android.Runtime.ResourceTable.Reference(attrs?.GetAttributeValue(AppNamespace, name));
    }

    public class MvxListView : ListView
    {
        public MvxListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Adapter = new MvxAdapter(context) { ItemTemplateId = MvxAttributeHelpers.ReadTemplateId(attrs, "MvxItemTemplate") };
            base.ItemClick += (sender, e) => ExecuteCommandOnItem(ItemClick, e.Position);
        }

        public new MvxAdapter Adapter
        {
            get => (MvxAdapter)base.Adapter;
            set => base.Adapter = value;
        }

        public IEnumerable ItemsSource
        {
            get => Adapter.ItemsSource;
            set => Adapter.ItemsSource = value;
        }

        /// <summary>
        /// ItemClick is the only command offered here. MvvmCross's MvxListView also has an
        /// ItemLongClick command, which this stub lacks.
        /// </summary>
        public new ICommand ItemClick { get; set; }

        private void ExecuteCommandOnItem(ICommand command, int position)
        {
            var item = Adapter.GetRawItem(position);
            if (command?.CanExecute(item) == true)
                command.Execute(item);
        }
    }

    /// <summary>
    /// MvvmCross's MvxSpinner also runs a HandleItemSelected command when a choice is picked. This
    /// stub has no such property.
    /// </summary>
    public class MvxSpinner : Spinner
    {
        public MvxSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Adapter = new MvxAdapter(context)
            {
                ItemTemplateId = MvxAttributeHelpers.ReadTemplateId(attrs, "MvxItemTemplate"),
                DropDownItemTemplateId = MvxAttributeHelpers.ReadTemplateId(attrs, "MvxDropDownItemTemplate")
            };
        }

        public new MvxAdapter Adapter
        {
            get => (MvxAdapter)base.Adapter;
            set => base.Adapter = value;
        }

        public IEnumerable ItemsSource
        {
            get => Adapter.ItemsSource;
            set => Adapter.ItemsSource = value;
        }
    }
}
