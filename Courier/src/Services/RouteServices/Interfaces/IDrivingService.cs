/*
 * Driving contract: StartDriving takes a route with survey id and answers, StopDriving has a
 * communicate flag defaulting to true, UpdateRoute submits a route, and Route streams routes.
 */
using Courier.Models;
using Courier.Models.Survey.Answer;
using System;
using System.Collections.Generic;
using System.Reactive;

namespace Courier.Services.RouteServices.Interfaces
{
    public interface IDrivingService
    {
        IObservable<Route> Route { get; }

        IObservable<Unit> StartDriving(Route route, string surveyId, IReadOnlyCollection<Answer> answers);

        IObservable<Unit> StopDriving(bool communicate = true);

        IObservable<Unit> UpdateRoute(Route route);
    }
}
