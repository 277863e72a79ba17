/*
 * Loads every stored arrival and wraps the result in a new arrivals caching service. PublishLast
 * shares that single storage read among all subscribers and replays its last value to anyone who
 * subscribes after it completes. The pipeline is connected through PermanentConnect. Each Create
 * call builds a separate read and a separate service.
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
    public class ArrivalsCachingServiceFactory : IArrivalsCachingServiceFactory
    {
        private readonly IArrivalsStorage _arrivalsStorage;

        public ArrivalsCachingServiceFactory(IArrivalsStorage arrivalsStorage = null)
        {
            _arrivalsStorage = arrivalsStorage ?? Locator.Current.GetService<IArrivalsStorage>();
        }

        public IObservable<IArrivalsCachingService> Create()
            => _arrivalsStorage.GetAll()
                               .Select(arrivals => new ArrivalsCachingService(arrivals))
                               .PublishLast()
                               .PermanentConnect();
    }
}
