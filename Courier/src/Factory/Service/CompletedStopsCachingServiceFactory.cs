/*
 * Builds a completed-stops caching service from everything currently in completed-stops storage.
 * PublishLast makes all subscribers to one returned observable share the same read and receive the
 * same service instance, including late subscribers. The observable is connected through
 * PermanentConnect. Calling Create again starts a new read and yields a different service.
 */
using System;
using System.Reactive.Linq;
using Courier.Factory.Service.Interfaces;
using Courier.Services.StopCompletion;
using Courier.Services.StopCompletion.Interfaces;
using Courier.Storage.Interfaces;
using EvriNor.Mobile.Core.Extensions;
using Splat;

namespace Courier.Factory.Service
{
    public class CompletedStopsCachingServiceFactory : ICompletedStopsCachingServiceFactory
    {
        private readonly ICompletedStopsStorage _completedStopsStorage;

        public CompletedStopsCachingServiceFactory(ICompletedStopsStorage completedStopsStorage = null)
        {
            _completedStopsStorage = completedStopsStorage ?? Locator.Current.GetService<ICompletedStopsStorage>();
        }

        public IObservable<ICompletedStopsCachingService> Create()
            => _completedStopsStorage.GetAll()
                                     .Select(completedStops => new CompletedStopsCachingService(completedStops))
                                     .PublishLast()
                                     .PermanentConnect();
    }
}
