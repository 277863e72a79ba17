/*
 * Streams completed stops as read-only collections for subscribers.
 */
using Courier.Models;
using System;
using System.Collections.Generic;

namespace Courier.Services.StopCompletion.Interfaces
{
    public interface ICompletedStopsProvider
    {
        IObservable<IReadOnlyCollection<CompletedStop>> CompletedStops { get; }
    }
}
