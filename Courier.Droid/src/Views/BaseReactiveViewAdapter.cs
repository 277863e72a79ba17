/*
 * Abstract RecyclerView adapter whose items are reactive view models held in an
 * ObservableCollection. The ReactiveUI base adapter watches that collection, so adding or removing
 * items there updates the list without extra calls.
 */
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Concurrency;
using Android.OS;
using Android.Views;
using Courier.Services.Interfaces;
using ReactiveUI;
using ReactiveUI.AndroidX;
using EvriNor.Mobile.Core.Initializers.Interfaces;
using EvriNor.Mobile.Core.ViewModels.Interfaces;
using EvriNor.Mobile.Core.Views.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using Splat;

namespace Courier.Droid.Views
{
    public abstract class BaseReactiveViewAdapter<TViewModel>
        : ReactiveRecyclerViewAdapter<TViewModel, ObservableCollection<TViewModel>>
        where TViewModel : class, IReactiveObject
    {
        protected BaseReactiveViewAdapter(ObservableCollection<TViewModel> backingList)
            : base(backingList)
        {
        }
    }
}
