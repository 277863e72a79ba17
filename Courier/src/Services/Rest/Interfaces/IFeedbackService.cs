/*
 * Sends a rating and message for a route and company, completing with Unit.
 */
using System;
using System.Reactive;

namespace Courier.Services.Rest.Interfaces
{
    public interface IFeedbackService
    {
        IObservable<Unit> SendFeedback(string routeId, string companyId, int rating, string message);
    }
}
