// Stand-in for ReactiveUI.AndroidX's reactive views: activities, fragments, frame layouts and recycler
// view holders that are IReactiveObject and IViewFor (so [Reactive] properties and bindings on them
// raise change notifications) and ICanActivate (so WhenActivated runs while an activity or fragment
// is resumed, or while a view is attached to its window); and the recycler adapter over an observable
// collection, which binds each holder to the item's view model.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;

namespace ReactiveUI
{
    /// <summary>
    /// Something that holds an inflated view, which WireUpControls searches.
    /// </summary>
    public interface ILayoutViewHost
    {
        View View { get; }
    }
}

namespace ReactiveUI
{
    /// <summary>
    /// A frame layout that is active while it is attached to a window.
    /// </summary>
    public class ReactiveFrameLayout : FrameLayout, ICanActivate, IReactiveObject
    {
        protected ReactiveFrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            this.SubscribePropertyChangingEvents();
            this.SubscribePropertyChangedEvents();
        }

        public ReactiveFrameLayout(Context context) : this(context, null)
        {
        }

        public ReactiveFrameLayout(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public ReactiveFrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public ReactiveFrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            this.SubscribePropertyChangingEvents();
            this.SubscribePropertyChangedEvents();
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        public IObservable<Unit> Activated =>
            Observable.FromEventPattern<ViewAttachedToWindowEventArgs>(h => ViewAttachedToWindow += h, h => ViewAttachedToWindow -= h).Select(_ => Unit.Default);

        public IObservable<Unit> Deactivated =>
            Observable.FromEventPattern<ViewDetachedFromWindowEventArgs>(h => ViewDetachedFromWindow += h, h => ViewDetachedFromWindow -= h).Select(_ => Unit.Default);

        void IReactiveObject.RaisePropertyChanging(PropertyChangingEventArgs args) => PropertyChanging?.Invoke(this, args);

        void IReactiveObject.RaisePropertyChanged(PropertyChangedEventArgs args) => PropertyChanged?.Invoke(this, args);
    }
}

namespace ReactiveUI.AndroidX
{
    public class ReactiveAppCompatActivity<TViewModel> : AppCompatActivity, IViewFor<TViewModel>, ICanActivate, IReactiveObject
        where TViewModel : class
    {
        private readonly Subject<Unit> _activated = new Subject<Unit>();
        private readonly Subject<Unit> _deactivated = new Subject<Unit>();
        private TViewModel _viewModel;

        protected ReactiveAppCompatActivity()
        {
            this.SubscribePropertyChangingEvents();
            this.SubscribePropertyChangedEvents();
        }

        protected ReactiveAppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            this.SubscribePropertyChangingEvents();
            this.SubscribePropertyChangedEvents();
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        public TViewModel ViewModel
        {
            get => _viewModel;
            set => this.RaiseAndSetIfChanged(ref _viewModel, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (TViewModel) value;
        }

        public IObservable<Unit> Activated => _activated.AsObservable();

        public IObservable<Unit> Deactivated => _deactivated.AsObservable();

        void IReactiveObject.RaisePropertyChanging(PropertyChangingEventArgs args) => PropertyChanging?.Invoke(this, args);

        void IReactiveObject.RaisePropertyChanged(PropertyChangedEventArgs args) => PropertyChanged?.Invoke(this, args);

        protected override void OnResume()
        {
            base.OnResume();
            _activated.OnNext(Unit.Default);
        }

        protected override void OnPause()
        {
            base.OnPause();
            _deactivated.OnNext(Unit.Default);
        }
    }

    public class ReactiveFragment<TViewModel> : global::AndroidX.Fragment.App.Fragment, IViewFor<TViewModel>, ICanActivate, IReactiveObject
        where TViewModel : class
    {
        private readonly Subject<Unit> _activated = new Subject<Unit>();
        private readonly Subject<Unit> _deactivated = new Subject<Unit>();
        private TViewModel _viewModel;

        protected ReactiveFragment()
        {
            this.SubscribePropertyChangingEvents();
            this.SubscribePropertyChangedEvents();
        }

        protected ReactiveFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            this.SubscribePropertyChangingEvents();
            this.SubscribePropertyChangedEvents();
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        public TViewModel ViewModel
        {
            get => _viewModel;
            set => this.RaiseAndSetIfChanged(ref _viewModel, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (TViewModel) value;
        }

        public IObservable<Unit> Activated => _activated.AsObservable();

        public IObservable<Unit> Deactivated => _deactivated.AsObservable();

        void IReactiveObject.RaisePropertyChanging(PropertyChangingEventArgs args) => PropertyChanging?.Invoke(this, args);

        void IReactiveObject.RaisePropertyChanged(PropertyChangedEventArgs args) => PropertyChanged?.Invoke(this, args);

        public override void OnResume()
        {
            base.OnResume();
            _activated.OnNext(Unit.Default);
        }

        public override void OnPause()
        {
            base.OnPause();
            _deactivated.OnNext(Unit.Default);
        }
    }

    /// <summary>
    /// A row holder that is active while its item view is attached to a window.
    /// </summary>
    public class ReactiveRecyclerViewViewHolder<TViewModel> : RecyclerView.ViewHolder, ILayoutViewHost, IViewFor<TViewModel>, ICanActivate, IReactiveObject
        where TViewModel : class, IReactiveObject
    {
        private TViewModel _viewModel;

        protected ReactiveRecyclerViewViewHolder(View view) : base(view)
        {
            this.SubscribePropertyChangingEvents();
            this.SubscribePropertyChangedEvents();
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        public View View => ItemView;

        public TViewModel ViewModel
        {
            get => _viewModel;
            set => this.RaiseAndSetIfChanged(ref _viewModel, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (TViewModel) value;
        }

        public IObservable<Unit> Activated =>
            Observable.FromEventPattern<View.ViewAttachedToWindowEventArgs>(h => ItemView.ViewAttachedToWindow += h, h => ItemView.ViewAttachedToWindow -= h).Select(_ => Unit.Default);

        public IObservable<Unit> Deactivated =>
            Observable.FromEventPattern<View.ViewDetachedFromWindowEventArgs>(h => ItemView.ViewDetachedFromWindow += h, h => ItemView.ViewDetachedFromWindow -= h).Select(_ => Unit.Default);

        void IReactiveObject.RaisePropertyChanging(PropertyChangingEventArgs args) => PropertyChanging?.Invoke(this, args);

        void IReactiveObject.RaisePropertyChanged(PropertyChangedEventArgs args) => PropertyChanged?.Invoke(this, args);
    }

    /// <summary>
    /// Rows for the items of an observable collection; any change of the collection lays the list out
    /// again, and each holder gets its item as its view model.
    /// </summary>
    public abstract class ReactiveRecyclerViewAdapter<TViewModel, TCollection> : RecyclerView.Adapter
        where TViewModel : class, IReactiveObject
        where TCollection : ICollection<TViewModel>, INotifyCollectionChanged
    {
        private readonly TCollection _backingList;

        protected ReactiveRecyclerViewAdapter(TCollection backingList)
        {
            _backingList = backingList;
            // Every change of the collection, even a single added or removed item, redraws the
            // whole list through NotifyDataSetChanged. ReactiveUI's adapter instead turns each
            // change into a matching insert, remove, move or change notification. This handler
            // also stays attached for the adapter's lifetime, whereas ReactiveUI disposes its
            // collection subscription when the adapter is disposed.
            _backingList.CollectionChanged += (sender, args) => NotifyDataSetChanged();
        }

        public override int ItemCount => _backingList.Count;

        public virtual TViewModel GetViewModelByPosition(int position) => position >= 0 && position < _backingList.Count ? System.Linq.Enumerable.ElementAt(_backingList, position) : null;

        public override int GetItemViewType(int position) => GetItemViewType(position, GetViewModelByPosition(position));

        public virtual int GetItemViewType(int position, TViewModel viewModel) => base.GetItemViewType(position);

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // A holder that does not implement IViewFor is skipped without error and gets no view
            // model. ReactiveUI's adapter throws an ArgumentException for such a holder, so a
            // wrongly typed holder fails loudly there but goes unnoticed in this stub.
            if (holder is IViewFor viewFor)
            {
                viewFor.ViewModel = GetViewModelByPosition(position);
            }
        }
    }
}
