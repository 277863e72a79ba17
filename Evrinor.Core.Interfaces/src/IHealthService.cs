/*
 * Declares checks for remote reachability and cache validity, with flags telling whether each
 * check is already running.
 */
using System.Threading.Tasks;
using System;
using System.Threading;

namespace Evrinor.Core.Interfaces
{
	public interface IHealthService : IEvrinorService
	{
		bool IsHealthAlreadyBeingChecked { get; }
		bool IsCacheAlreadyBeingChecked { get; }
		Task<bool> IsRemoteReachable(int msTimeout = 5000);
		/// <summary>
		/// The defaults are a 5000 ms timeout and a 30000 ms interval, with no cancellation token
		/// unless one is given.
		/// </summary>
		Task CheckRemoteReachable(int msTimeout = 5000, int msInterval = 30000, CancellationToken token = default(CancellationToken));

		Task ValidateCacheValidity(TimeSpan maxTimeCacheExpiration, int msInterval = 30000, CancellationToken token = default(CancellationToken));
	}
}
