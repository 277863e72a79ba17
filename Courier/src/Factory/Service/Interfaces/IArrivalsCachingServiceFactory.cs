using System;
using Courier.Services.StopCompletion.Interfaces;

namespace Courier.Factory.Service.Interfaces
{
    public interface IArrivalsCachingServiceFactory
    {
        /// <summary>
        /// Emits once the cache is loaded from storage.
        /// </summary>
        IObservable<IArrivalsCachingService> Create();
    }
}
