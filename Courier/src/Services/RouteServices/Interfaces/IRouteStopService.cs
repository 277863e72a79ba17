/*
 * Exposes a ReactiveUI command that stops driving and an interaction that takes an alert and
 * returns a bool confirmation.
 */
using EvriNor.Mobile.Core.Models;
using Courier.ViewModels.Interfaces;
using ReactiveUI;
using System.Reactive;

namespace Courier.Services.RouteServices.Interfaces
{
    public interface IRouteStopService
    {
        ReactiveCommand<Unit, bool> StopDrivingCommand { get; }

        Interaction<Alert, bool> StopDrivingConfirmation { get; }
    }
}
