using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Evrinor.Core
{
    /// <summary>
    /// An observable collection that also reports a property change of any item it holds, through
    /// ItemPropertyChanged with the item's index. Items are watched from the moment they are added
    /// until they are removed or replaced.
    /// </summary>
    public class FullyObservableCollection<T> : ObservableCollection<T> where T : INotifyPropertyChanged
    {
        public event EventHandler<ItemPropertyChangedEventArgs> ItemPropertyChanged;

        public FullyObservableCollection()
        {
        }

        public FullyObservableCollection(IEnumerable<T> items) : base(items)
        {
            foreach (var item in Items)
            {
                Watch(item);
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (T item in e.OldItems)
                {
                    Unwatch(item);
                }
            }

            if (e.NewItems != null)
            {
                foreach (T item in e.NewItems)
                {
                    Watch(item);
                }
            }

            base.OnCollectionChanged(e);
        }

        /// <summary>
        /// A reset carries no old items, so the items are let go here before they are cleared.
        /// </summary>
        protected override void ClearItems()
        {
            foreach (var item in Items)
            {
                Unwatch(item);
            }

            base.ClearItems();
        }

        private void Watch(T item)
        {
            if (item != null)
            {
                item.PropertyChanged += OnItemPropertyChanged;
            }
        }

        private void Unwatch(T item)
        {
            if (item != null)
            {
                item.PropertyChanged -= OnItemPropertyChanged;
            }
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ItemPropertyChanged?.Invoke(this, new ItemPropertyChangedEventArgs(IndexOf((T)sender), e));
        }
    }
}
