/*
 * Uploads courier arrivals to the server in groups keyed by route and company. Arrive passes the
 * arrivals to the grouping upload service along with a callback. For each group, the callback
 * converts every arrival to a DTO, sends one request and maps a success back to the group's own
 * arrivals. A failed request is reported and becomes an empty list rather than an error.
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
using Courier.ViewModels;
using Courier.ViewModels.Interfaces;
using DynamicData;
using EvriNor.Mobile.Core.Extensions;
using EvriNor.Mobile.Core.Services.Exception.Interfaces;
using Splat;

namespace Courier.Services.Rest
{
    public class ArrivalService : IArrivalService
    {
        private readonly IGroupingUploadService _groupingUploadService;
        private readonly IEvrinorApi _evrinorApi;
        private readonly IArrivalDtoConverter _arrivalDtoConverter;
        private readonly IExceptionService _exceptionService;

        /// <summary>
        /// Each dependency may be passed in; any that is left null is looked up from the Splat
        /// locator when the service is constructed.
        /// </summary>
        public ArrivalService(
            IGroupingUploadService groupingUploadService = null,
            IEvrinorApi evrinorApi = null,
            IArrivalDtoConverter arrivalDtoConverter = null,
            IExceptionService exceptionService = null)
        {
            _groupingUploadService = groupingUploadService ?? Locator.Current.GetService<IGroupingUploadService>();
            _evrinorApi = evrinorApi ?? Locator.Current.GetService<IEvrinorApi>();
            _arrivalDtoConverter = arrivalDtoConverter ?? Locator.Current.GetService<IArrivalDtoConverter>();
            _exceptionService = exceptionService ?? Locator.Current.GetService<IExceptionService>();
        }

        /// <summary>
        /// Arrivals are grouped by route and company, with one request per group.
        /// </summary>
        public IObservable<List<Arrival>> Arrive(IEnumerable<Arrival> arrivals,
            CancellationToken cancellationToken = default)
        {
            // The lambda captures one cancellation token, and every group's request receives that
            // same token.
            return _groupingUploadService.Upload(
                arrivals,
                (routeId, companyId, groupedArrivals) => UploadArrivals(routeId, companyId, groupedArrivals, cancellationToken));
        }

        /// <summary>
        /// The result lists the arrivals that were uploaded, or is empty when the request failed;
        /// the failure itself is only reported and never rethrown.
        /// </summary>
        private IObservable<List<Arrival>> UploadArrivals(
            string routeId,
            string companyId,
            IReadOnlyCollection<Arrival> groupedArrivals,
            CancellationToken cancellationToken)
        {
            // The server's response value is discarded, so a success emits a copy of the group's
            // own arrivals. PublishLast shares this one request among all subscribers, and each of
            // them receives only the final value.
            return
                _evrinorApi
                    .Arrive(routeId, companyId, groupedArrivals.Select(arrival => _arrivalDtoConverter.FromArrival(arrival)).ToList(), cancellationToken)
                    .Select(_ => groupedArrivals.ToList())
                    .Catch<List<Arrival>, System.Exception>(e =>
                    {
                        _exceptionService.Handle(e);
                        // Returning a value here instead of an error lets this group's observable
                        // complete normally.
                        return Observable.Return(new List<Arrival>());
                    })
                    .PublishLast()
                    .PermanentConnect();
        }
    }
}
