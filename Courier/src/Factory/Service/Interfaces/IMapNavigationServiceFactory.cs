using System.Collections.Generic;
using Courier.Services.Interfaces;

namespace Courier.Factory.Service.Interfaces
{
    public interface IMapNavigationServiceFactory
    {
        /// <summary>
        /// One navigator per map app installed on the device.
        /// </summary>
        IReadOnlyCollection<IMapNavigationService> CreateMapNavigators();
    }
}
