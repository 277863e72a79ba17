/*
 * Base storage contract: Save stores a value and completes with Unit.
 */
using System;
using System.Reactive;

namespace Courier.Storage.Interfaces
{
    public interface IStorage<T>
    {
        IObservable<Unit> Save(T value);
    }
}
