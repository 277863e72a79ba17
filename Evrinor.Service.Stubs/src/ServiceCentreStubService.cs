/*
 * Simulates service-centre lookups from a fixed list of five centres after a one-second delay.
 * Each fetch returns a random-length prefix of that list, and choosing a centre always yields a
 * state with no route claimed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;

namespace Evrinor.Service.Stubs
{
    public class ServiceCentreStubService : BaseStubService, IServiceCentreService
    {
        private const int _delay = 1000;

        private readonly List<ServiceCentre> _serviceCentres;

        public ServiceCentreStubService() : base()
        {
            _serviceCentres = new List<ServiceCentre>
            {
                new ServiceCentre("AMS", "Amsterdam", "NL"),
                new ServiceCentre("ROT", "Rotterdam", "NL"),
                new ServiceCentre("UTR", "Utrecht", "NL"),
                new ServiceCentre("EIN", "Eindhoven", "NL"),
                new ServiceCentre("GRO", "Groningen", "NL"),
            };
        }

        public async Task<IList<ServiceCentre>> GetServiceCentres(CancellationToken cancellationToken)
        {
            await Task.Delay(_delay);

            // Seeded by the current second, so calls within the same second return the same count.
            var rand = new Random(DateTime.Now.Second);

            // Gives 2 to 5; for example 3 takes Amsterdam, Rotterdam and Utrecht, in list order.
            var take = rand.Next(2, 6);
            return _serviceCentres.Take(take).ToList();
        }

        public Task<IList<ServiceCentre>> GetLatestGetServiceCentres(CancellationToken cancellationToken)
        {
            return GetServiceCentres(cancellationToken);
        }

        public async Task<UserState> SetServiceCentre(ServiceCentre serviceCentre)
        {
            await Task.Delay(_delay);
            // The chosen centre is ignored; every call returns the same state.
            return new UserState(RouteState.NoRouteClaimed);
        }
    }
}
