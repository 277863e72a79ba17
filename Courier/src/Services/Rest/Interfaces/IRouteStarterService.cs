/*
 * REST contract for starting and stopping a route for a company at a device location; both calls
 * complete with Unit.
 */
using Courier.Models;
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Threading;

namespace Courier.Services.Rest.Interfaces
{
    public interface IRouteStarterService
    {
        /// <summary>
        /// Starting also carries a start location id, a survey id, and that survey's answers.
        /// </summary>
        IObservable<Unit> StartRoute(
            string routeId,
            string companyId,
            string startLocationId,
            DeviceLocation deviceLocation,
            string surveyId,
            IReadOnlyCollection<Models.Survey.Answer.Answer> answers,
            CancellationToken cancellationToken = default);

        IObservable<Unit> StopRoute(
            string routeId,
            string companyId,
            DeviceLocation deviceLocation,
            CancellationToken cancellationToken = default);
    }
}
