/*
 * Supplies the platform's map navigators: each call returns a fresh one-element collection holding
 * a new MapNavigationService.
 */
using System.Collections.Generic;
using Courier.Droid.Services;
using Courier.Factory.Service.Interfaces;
using Courier.Services.Interfaces;

namespace Courier.Droid.Factory
{
    public class MapNavigationServiceFactory : IMapNavigationServiceFactory
    {
        public IReadOnlyCollection<IMapNavigationService> CreateMapNavigators()
        {
            return new IMapNavigationService[] {new MapNavigationService()};
        }
    }
}
