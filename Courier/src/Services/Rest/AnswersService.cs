/*
 * Sends changed stop answers to the API and returns the ones that were sent. ChangeAnswers passes
 * the whole set to the grouping upload service, which calls UploadAnswers with a route id, a
 * company id and a batch of answers. Each batch is converted to DTOs and sent, and on success it
 * maps back to the original answers. Errors are reported and become an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using Courier.Converters.Dto.Interfaces;
using Courier.Models;
using Courier.Services.Rest.Interfaces;
using EvriNor.Mobile.Core.Extensions;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using Splat;

namespace Courier.Services.Rest
{
    public class AnswersService : IAnswersService
    {
        private readonly IGroupingUploadService _groupingUploadService;
        private readonly IEvrinorApi _evrinorApi;
        private readonly ICompletedStopDtoConverter _completedStopDtoConverter;
        private readonly IExceptionService _exceptionService;

        /// <summary>
        /// A null dependency is resolved from the Splat locator, so callers can inject only the
        /// dependencies they need.
        /// </summary>
        public AnswersService(
            IGroupingUploadService groupingUploadService = null,
            IEvrinorApi evrinorApi = null,
            ICompletedStopDtoConverter completedStopDtoConverter = null,
            IExceptionService exceptionService = null)
        {
            _groupingUploadService = groupingUploadService ?? Locator.Current.GetService<IGroupingUploadService>();
            _evrinorApi = evrinorApi ?? Locator.Current.GetService<IEvrinorApi>();
            _completedStopDtoConverter = completedStopDtoConverter ?? Locator.Current.GetService<ICompletedStopDtoConverter>();
            _exceptionService = exceptionService ?? Locator.Current.GetService<IExceptionService>();
        }

        public IObservable<List<StopAnswers>> ChangeAnswers(IEnumerable<StopAnswers> newAnswers,
            CancellationToken cancellationToken = default)
        {
            // The delegate captures the cancellation token, so every batch the upload service
            // starts shares it.
            return _groupingUploadService.Upload(newAnswers,
                (routeId, companyId, groupedAnswers) => UploadAnswers(routeId, companyId, groupedAnswers, cancellationToken));
        }

        private IObservable<List<StopAnswers>> UploadAnswers(
            string routeId,
            string companyId,
            IReadOnlyCollection<StopAnswers> groupedAnswers,
            CancellationToken cancellationToken)
        {
            // The result is the input batch itself, not anything the API returns: send three
            // answers and the same three come back on success.
            return
                _evrinorApi
                    .ChangeAnswers(routeId, companyId, groupedAnswers.Select(answers => _completedStopDtoConverter.FromStopAnswers(answers)).ToList(), cancellationToken)
                    .Select(_ => groupedAnswers.ToList())
                    .Catch<List<StopAnswers>, System.Exception>(e =>
                    {
                        _exceptionService.Handle(e);
                        return Observable.Return(new List<StopAnswers>());
                    })
                    .PublishLast()
                    .PermanentConnect();
        }

    }
}
