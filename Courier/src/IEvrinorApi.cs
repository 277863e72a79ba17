using System;
using System.Collections.Generic;
using System.Reactive;
using System.Threading;
using Courier.Dto;
using Refit;

namespace Courier
{
    /// <summary>
    /// The courier back-end's REST API (relative to its base address, which ends in /api). The
    /// company a call is for travels in the X-COMPANY-CODE header; calls that only report an
    /// outcome return an empty body.
    /// </summary>
    public interface IEvrinorApi
    {
        /// <summary>
        /// The tours offered to the signed-in courier between two days (yyyy-MM-dd), per company.
        /// </summary>
        [Get("/v1/tours/available")]
        IObservable<List<AvailableCompanyDto>> GetAvailableRoutes(
            [Query] string from,
            [Query] string to,
            CancellationToken cancellationToken);

        [Get("/v1/tour/workload/{routeId}")]
        IObservable<TourWorkloadDto> GetRouteDetails(
            string routeId,
            [Header("X-COMPANY-CODE")] string companyId,
            CancellationToken cancellationToken);

        /// <summary>
        /// Starts the tour, completing its start location with the start survey's answers.
        /// </summary>
        [Post("/v1/tour/{routeId}/start")]
        IObservable<Unit?> StartRoute(
            string routeId,
            [Header("X-COMPANY-CODE")] string companyId,
            [Body] CompletedAssignmentDto completedAssignmentDto,
            CancellationToken cancellationToken);

        [Post("/v1/tour/{routeId}/stop")]
        IObservable<Unit?> StopRoute(
            string routeId,
            [Header("X-COMPANY-CODE")] string companyId,
            [Body] StopTourDto stopTourDto,
            CancellationToken cancellationToken);

        [Post("/v1/tour/{routeId}/assignments/completed")]
        IObservable<Unit?> CompleteAssignments(
            string routeId,
            [Header("X-COMPANY-CODE")] string companyId,
            [Body] List<CompletedStopDto> completedAssignmentDto,
            CancellationToken cancellationToken);

        /// <summary>
        /// Replaces the answers of assignments that were already completed.
        /// </summary>
        [Put("/v1/tour/{routeId}/assignments/answers")]
        IObservable<Unit?> ChangeAnswers(
            string routeId,
            [Header("X-COMPANY-CODE")] string companyId,
            [Body] List<CompletedStopDto> completedStopDtos,
            CancellationToken cancellationToken);

        [Post("/v1/tour/{routeId}/arrivals")]
        IObservable<Unit?> Arrive(
            string routeId,
            [Header("X-COMPANY-CODE")] string companyId,
            [Body] List<ArrivalDto> completedStopDtos,
            CancellationToken cancellationToken);

        [Post("/v1/tour/{routeId}/locations")]
        IObservable<Unit?> SendCourierLocations(
            string routeId,
            [Header("X-COMPANY-CODE")] string companyId,
            [Body] List<CapturedGeolocationDto> locations,
            CancellationToken cancellationToken);

        /// <summary>
        /// Stores a file (a photo, a drawing) and returns the id answers refer to it by.
        /// </summary>
        [Multipart]
        [Post("/v1/resources")]
        IObservable<ResourceDto> SendFile(
            [Header("X-COMPANY-CODE")] string companyId,
            [AliasAs("file")] ByteArrayPart resource,
            CancellationToken cancellationToken);

        [Post("/v1/tour/{routeId}/feedback")]
        IObservable<Unit?> SendFeedback(
            string routeId,
            [Header("X-COMPANY-CODE")] string companyId,
            [Body] FeedbackDto feedback,
            CancellationToken cancellationToken = default);
    }
}
