using System;
using System.Reactive;
using System.Reactive.Concurrency;
using EvriNor.Mobile.Core.Views.Interfaces;

namespace EvriNor.Mobile.Core.Initializers.Interfaces
{
    public interface IPageViewInitializer
    {
        /// <summary>
        /// Sets the view up on the given scheduler (the task pool when none is given); emits once
        /// when done.
        /// </summary>
        IObservable<Unit> InitAsync<TViewModel>(IPageView<TViewModel> viewFor, IScheduler scheduler = null)
            where TViewModel : class;
    }
}
