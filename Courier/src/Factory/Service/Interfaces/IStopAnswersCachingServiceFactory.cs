using System;
using Courier.Services.StopCompletion.Interfaces;

namespace Courier.Factory.Service.Interfaces
{
    public interface IStopAnswersCachingServiceFactory
    {
        /// <summary>
        /// Emits once the cache is loaded from storage.
        /// </summary>
        IObservable<IStopAnswersCachingService> Create();
    }
}
