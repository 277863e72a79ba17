/*
 * Uploads completed stops to the backend with one request per company and route pair, and reports
 * which stops were accepted. CompleteAssignments hands the stops to the grouping upload service,
 * which calls UploadStops for each group and joins the per-group results into one list. A group
 * whose request fails is passed to the exception service and adds no stops to the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Courier.Converters.Dto.Interfaces;
using Courier.Dto;
using Courier.Models;
using Courier.Services.Rest.Interfaces;
using EvriNor.Mobile.Core.Extensions;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using Splat;

namespace Courier.Services.Rest
{
    public class AssignmentService : IAssignmentService
    {
        /// <summary>
        /// Each dependency left null is resolved from the Splat service locator, so tests can pass
        /// substitutes while other callers get the registered services.
        /// </summary>
        public AssignmentService(
            IGroupingUploadService? groupingUploadService = null,
            IEvrinorApi? evrinorApi = null,
            ICompletedStopDtoConverter? completedStopDtoConverter = null,
            IExceptionService? exceptionService = null)
        {
            _groupingUploadService = groupingUploadService ?? Locator.Current.GetService<IGroupingUploadService>();
            _evrinorApi = evrinorApi ?? Locator.Current.GetService<IEvrinorApi>();
            _completedStopDtoConverter = completedStopDtoConverter ?? Locator.Current.GetService<ICompletedStopDtoConverter>();
            _exceptionService = exceptionService ?? Locator.Current.GetService<IExceptionService>();
        }

        /// <summary>
        /// The returned list holds only stops from groups whose request succeeded, so stops absent
        /// from it were not accepted.
        /// </summary>
        public IObservable<List<UploadableStop>> CompleteAssignments(
            List<UploadableStop> uploadableStops,
            System.Threading.CancellationToken cancellationToken = default)
            => _groupingUploadService.Upload(
                uploadableStops,
                (routeId, companyId, groupedStops) => UploadStops(routeId, companyId, groupedStops, cancellationToken));

        private IObservable<List<UploadableStop>> UploadStops(
            string routeId,
            string companyId,
            IReadOnlyCollection<UploadableStop> groupedStops,
            System.Threading.CancellationToken cancellationToken)
        {
            // Select keeps input order, so the request body lists the group's stops in the order
            // the grouping service supplied them.
            List<CompletedStopDto> completedStopDtos = groupedStops
                .Select(_completedStopDtoConverter.FromUploadableStop)
                .ToList();

            return _evrinorApi.CompleteAssignments(
                    routeId,
                    companyId,
                    completedStopDtos,
                    cancellationToken)
                .Select(_ => groupedStops.ToList())
                .Catch<List<UploadableStop>, System.Exception>(
                    e =>
                    {
                        _exceptionService.Handle(e);
                        return Observable.Return(new List<UploadableStop>());
                    })
                .PublishLast()
                .PermanentConnect();
        }

        private readonly IGroupingUploadService _groupingUploadService;
        private readonly IEvrinorApi _evrinorApi;
        private readonly ICompletedStopDtoConverter _completedStopDtoConverter;
        private readonly IExceptionService _exceptionService;
    }
}
