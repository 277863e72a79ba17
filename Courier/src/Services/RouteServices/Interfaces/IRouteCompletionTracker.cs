/*
 * Activate starts tracking with an exception service and returns a disposable that ends the
 * activation; Navigate emits navigation arguments.
 */
using Courier.Models.Navigation.Interfaces;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using System;

namespace Courier.Services.RouteServices.Interfaces
{
    public interface IRouteCompletionTracker
    {
        IObservable<INavigationArgs> Navigate { get; }

        IDisposable Activate(IExceptionService exceptionService);
    }
}
