/*
 * Tells the backend that a courier starts or stops a route, stamping each request with the current
 * UTC time. StartRoute sends the start location, an optional captured geolocation and optional
 * survey answers. StopRoute sends an optional geolocation and treats a Bad Request reply as
 * success. Both reduce the response to Unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reactive;
using System.Reactive.Linq;
using Courier.Converters.Dto.Interfaces;
using Courier.Converters.Dto.Surveys.Interfaces;
using Courier.Dto;
using Courier.Models;
using Courier.Models.Survey.Answer;
using Courier.Services.Rest.Interfaces;
using Refit;
using Splat;

namespace Courier.Services.Rest
{
    public class RouteStarterService : IRouteStarterService
    {
        /// <summary>
        /// Each dependency left null is resolved from the Splat service locator, so tests can pass
        /// substitutes while other callers get the registered services.
        /// </summary>
        public RouteStarterService(
            IEvrinorApi? evrinorApi = null, 
            ICapturedGeolocationDtoConverter? capturedGeolocationDtoConverter = null, 
            IAnswerDtoConverter? answerDtoConverter = null)
        {
            _evrinorApi = evrinorApi ?? Locator.Current.GetService<IEvrinorApi>();
            _capturedGeolocationDtoConverter = capturedGeolocationDtoConverter ?? Locator.Current.GetService<ICapturedGeolocationDtoConverter>();
            _answerDtoConverter = answerDtoConverter ?? Locator.Current.GetService<IAnswerDtoConverter>();
        }

        /// <summary>
        /// The timestamp is taken when StartRoute is called, since the DTO is built before the
        /// request observable exists. Answers are attached only when both surveyId and answers are
        /// non-null; if either is null the field is null. An empty answers collection still yields
        /// an AnswersDto with an empty list.
        /// </summary>
        public IObservable<Unit> StartRoute(
            string routeId,
            string companyId,
            string startLocationId,
            DeviceLocation? deviceLocation,
            string? surveyId,
            IReadOnlyCollection<Answer>? answers,
            System.Threading.CancellationToken cancellationToken = default)
            => _evrinorApi.StartRoute(
                routeId,
                companyId,
                new CompletedAssignmentDto(
                    startLocationId,
                    DateTimeOffset.UtcNow,
                    deviceLocation is {} location
                        ? _capturedGeolocationDtoConverter.FromDeviceLocation(location)
                        : null,
                    surveyId is not null && answers is not null
                        ? new AnswersDto(
                            surveyId,
                            answers.Select(_answerDtoConverter.ToAnswerDto).ToList())
                        : null),
                cancellationToken)
                .Select(_ => Unit.Default);

        /// <summary>
        /// A 400 response becomes a normal single Unit, so callers see no error for it. Other
        /// ApiException statuses are rethrown, and errors of any other type pass through untouched.
        /// As in StartRoute, the stop time is taken when the method is called.
        /// </summary>
        public IObservable<Unit> StopRoute(
            string routeId,
            string companyId,
            DeviceLocation? deviceLocation,
            System.Threading.CancellationToken cancellationToken = default)
            => _evrinorApi.StopRoute(
                    routeId,
                    companyId,
                    new StopTourDto
                    {
                        StopTime = DateTimeOffset.UtcNow,
                        CapturedGeolocationDto = deviceLocation is {} location
                            ? _capturedGeolocationDtoConverter.FromDeviceLocation(location)
                            : null,
                    },
                    cancellationToken)
                .Select(_ => Unit.Default)
                .Catch<Unit, ApiException>(e => e.StatusCode == HttpStatusCode.BadRequest
                    ? Observable.Return(Unit.Default)
                    : Observable.Throw<Unit>(e));

        private readonly IEvrinorApi _evrinorApi;
        private readonly ICapturedGeolocationDtoConverter _capturedGeolocationDtoConverter;
        private readonly IAnswerDtoConverter _answerDtoConverter;
    }
}
