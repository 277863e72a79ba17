/*
 * Holds the first route fetched through the given rest service and returns it on every later
 * GetRoute call, whatever name, code or date code is passed.
 */
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using Evrinor.Core.Interfaces.EvrinorService;
using Evrinor.Core.Models;

namespace Evrinor.Service.Refit.Services
{
    internal class RestCaching
    {
        protected static IEvrinorRestService CachingService { get; private set; }

        internal RestCaching(IEvrinorRestService cachingService)
        {
            CachingService = cachingService;
        }

        private Route _cachedRoute;

        internal async Task<Route> GetRoute(string name, string code, ulong routeDateCode,
            CancellationToken cancellationToken, string callerName)
        {
            // Only a call made while nothing is held reaches the service; a null result leaves the
            // field empty, so the next call fetches again.
            if (_cachedRoute == null)
            {
                var route = await CachingService.GetRoute(name, code, routeDateCode, cancellationToken, callerName);
                _cachedRoute = route;
            }

            return _cachedRoute;
        }
    }
}
