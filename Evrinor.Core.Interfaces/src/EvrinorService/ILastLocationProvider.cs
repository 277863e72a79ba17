/*
 * Declares an asynchronous source for a single most recent GeoLocation.
 */
using Evrinor.Core.Models;
using System.Threading.Tasks;

namespace Evrinor.Core.Interfaces.EvrinorService
{
	public interface ILastLocationProvider
	{
		Task<GeoLocation> GetLastKnownLocation();
	}
}
