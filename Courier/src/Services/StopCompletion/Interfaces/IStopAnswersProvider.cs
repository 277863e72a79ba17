/*
 * Streams stop answers as read-only collections for subscribers.
 */
using Courier.Models;
using System;
using System.Collections.Generic;

namespace Courier.Services.StopCompletion.Interfaces
{
    public interface IStopAnswersProvider
    {
        IObservable<IReadOnlyCollection<StopAnswers>> StopAnswers { get; }
    }
}
