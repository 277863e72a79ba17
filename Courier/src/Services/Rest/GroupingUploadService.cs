/*
 * Splits uploadable items by company and then by route, runs the supplied upload call once per
 * group concurrently, and joins the returned lists into one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Courier.Models.Interfaces;
using Courier.Services.Rest.Interfaces;
using EvriNor.Mobile.Core.Extensions;

namespace Courier.Services.Rest
{
    public class GroupingUploadService: IGroupingUploadService
    {
        /// <summary>
        /// Company c1 with routes r1, r1, r2 and company c2 with r1 give three calls: (r1, c1, two
        /// items), (r2, c1, one), (r1, c2, one), with the route id first. DefaultIfEmpty covers
        /// empty input because Aggregate without a seed errors on an empty sequence.
        /// </summary>
        public IObservable<List<TUploadable>> Upload<TUploadable>(
            IEnumerable<TUploadable> uploadables,
            Func<string, string, List<TUploadable>, IObservable<List<TUploadable>>> call)
            where TUploadable : IRouteGrouped
            => uploadables
                .GroupBy(stop => stop.CompanyId)
                .SelectMany(companyStops => companyStops
                    .GroupBy(stop => stop.RouteId)
                    .Select(routeStops => call(
                        routeStops.Key,
                        companyStops.Key,
                        routeStops.ToList())))
                .DefaultIfEmpty(Observable.Return(new List<TUploadable>()))
                .Merge()
                .Aggregate(
                    (result, next) => result.Concat(next).ToList())
                .PublishLast()
                .PermanentConnect();
    }
}
