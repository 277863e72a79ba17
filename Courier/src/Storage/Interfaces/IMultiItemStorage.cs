/*
 * Multi-item storage: adds reading all items, deleting all of them, and deleting given values to
 * Save.
 */
using System;
using System.Collections.Generic;
using System.Reactive;

namespace Courier.Storage.Interfaces
{
    public interface IMultiItemStorage<T> : IStorage<T>
    {
        IObservable<IEnumerable<T>> GetAll();

        IObservable<Unit> DeleteAll();

        IObservable<Unit> Delete(IEnumerable<T> values);
    }
}
