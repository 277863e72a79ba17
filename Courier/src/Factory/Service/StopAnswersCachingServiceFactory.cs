/*
 * Reads all cached stop answers from storage and wraps them in a new stop answers caching service.
 * PublishLast lets every subscriber to the returned observable share one read and one service, and
 * replays it to late subscribers. The observable is connected through PermanentConnect. Each
 * Create call performs its own read.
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
    public class StopAnswersCachingServiceFactory : IStopAnswersCachingServiceFactory
    {
        private readonly IStopAnswersStorage _stopAnswersStorage;

        public StopAnswersCachingServiceFactory(IStopAnswersStorage stopAnswersStorage = null)
        {
            _stopAnswersStorage = stopAnswersStorage ?? Locator.Current.GetService<IStopAnswersStorage>();
        }

        public IObservable<IStopAnswersCachingService> Create()
            => _stopAnswersStorage.GetAll()
                                  .Select(cachedAnswers => new StopAnswersCachingService(cachedAnswers))
                                  .PublishLast()
                                  .PermanentConnect();
    }
}
