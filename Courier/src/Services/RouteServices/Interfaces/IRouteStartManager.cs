/*
 * Starts driving. The survey id and answers are both optional and default to null.
 */
using Courier.Models.Survey.Answer;
using System;
using System.Collections.Generic;
using System.Reactive;

namespace Courier.Services.RouteServices.Interfaces
{
    public interface IRouteStartManager
    {
        IObservable<Unit> StartDriving(string surveyId = null, IReadOnlyCollection<Answer> answers = null);
    }
}
