/*
 * Single-item storage for a map navigation service id string.
 */
using System;

namespace Courier.Storage.Interfaces
{
    public interface IMapNavigationServiceIdStorage : ISingleItemStorage<string>
    {
        public IObservable<string> Get();
    }
}
