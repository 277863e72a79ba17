/*
 * REST contract that uploads a batch of uploadable locations and emits a list of uploadable
 * locations; the token is optional.
 */
using Courier.Models;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Courier.Services.Rest.Interfaces
{
    public interface ILocationService
    {
        IObservable<List<UploadableLocation>> UploadLocations(
            IEnumerable<UploadableLocation> locations,
            CancellationToken cancellationToken = default);
    }
}
