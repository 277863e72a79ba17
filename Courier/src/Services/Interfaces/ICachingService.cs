/*
 * Cache contract for reference types. Cache and Delete return observables that callers subscribe
 * to, Get and GetAll read synchronously, and Items streams DynamicData change sets as entries
 * change.
 */
using DynamicData;
using System;
using System.Collections.Generic;
using System.Reactive;

namespace Courier.Services.Interfaces
{
    public interface ICachingService<TCached>
        where TCached : class
    {
        IObservable<IChangeSet<TCached>> Items { get; }

        IObservable<Unit> Cache(TCached item);

        TCached Get(Func<TCached, bool> selector);

        IReadOnlyCollection<TCached> GetAll();

        IObservable<Unit> Delete(IReadOnlyCollection<TCached> items);
    }
}
