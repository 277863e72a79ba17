/*
 * Handles a stop completion for a route and company, given driving, next and last flags, and emits
 * navigation arguments.
 */
using Courier.Models.Navigation.Interfaces;
using System;

namespace Courier.Services.StopCompletion.Interfaces
{
    public interface ICompletionCommandService
    {
        IObservable<INavigationArgs> HandleStopCompletion(
            string routeId,
            string companyId,
            bool isForDriving,
            bool isNext,
            bool isLast);
    }
}
