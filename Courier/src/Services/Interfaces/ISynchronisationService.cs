/*
 * Exposes a synchronisation state together with ReactiveUI commands that run synchronisation or
 * skip it.
 */
using Courier.Models.Util;
using ReactiveUI;
using System.Reactive;

namespace Courier.Services.Interfaces
{
    public interface ISynchronisationService
    {
        SynchronisationState State { get; }

        ReactiveCommand<Unit, Unit> SynchronizationCommand { get; }

        ReactiveCommand<Unit, Unit> SkipSyncCommand { get; }
    }
}
