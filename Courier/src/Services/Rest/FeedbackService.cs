/*
 * Sends a route rating and an optional message to the backend, after shifting the rating onto the
 * backend's scale.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Courier.Dto;
using Courier.Services.Rest.Interfaces;
using Splat;

namespace Courier.Services.Rest
{
    public class FeedbackService : IFeedbackService
    {
        public FeedbackService(IEvrinorApi? evrinorApi = null)
        {
            _evrinorApi = evrinorApi ?? Locator.Current.GetService<IEvrinorApi>();
        }

        public IObservable<Unit> SendFeedback(string routeId, string companyId, int rating, string? message)
            => _evrinorApi.SendFeedback(routeId, companyId, new FeedbackDto(ToExternalRating(rating), message))
                .Select(_ => Unit.Default);

        /// <summary>
        /// The backend scale is one higher than the app's, so an internal rating of 0 is sent as 1
        /// and 4 is sent as 5.
        /// </summary>
        private static int ToExternalRating(int internalRating)
        {
            return internalRating + 1;
        }

        private readonly IEvrinorApi _evrinorApi;
    }
}
