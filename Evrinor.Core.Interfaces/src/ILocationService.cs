/*
 * Declares a location source that can be started and stopped, giving its last GeoLocation both as
 * a property and asynchronously.
 */
using Evrinor.Core.Models;
using System.Threading.Tasks;

namespace Evrinor.Core.Interfaces
{
	public interface ILocationService
	{
		GeoLocation LastLocation { get; }

		Task<GeoLocation> GetLastKnownLocationAsync();

		void Start();
		void Stop();
	}
}
