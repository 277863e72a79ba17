/*
 * Storage holding a single item, so Delete takes no argument.
 */
using System;
using System.Reactive;

namespace Courier.Storage.Interfaces
{
    public interface ISingleItemStorage<T> : IStorage<T>
    {
        IObservable<Unit> Delete();
    }
}
