/*
 * Exposes arrival, completed-stop and stop-answer streams. Wait emits completion resources and can
 * be cancelled through an optional token.
 */
using Courier.Models;
using System;
using System.Collections.Generic;

namespace Courier.Services.StopCompletion.Interfaces
{
    public interface ICompletionResourcesGate
    {
        IObservable<IReadOnlyCollection<Arrival>> Arrivals { get; }

        IObservable<IReadOnlyCollection<CompletedStop>> CompletedStops { get; }

        IObservable<IReadOnlyCollection<StopAnswers>> StopAnswers { get; }

        IObservable<CompletionResources> Wait(System.Threading.CancellationToken token = default);
    }
}
