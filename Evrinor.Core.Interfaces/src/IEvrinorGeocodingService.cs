/*
 * Declares asynchronous geocoding that turns either free text or a ReadableAddress plus a country
 * into a sequence of GeocodingResult candidates.
 */
using Evrinor.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Evrinor.Core.Interfaces
{
	public interface IEvrinorGeocodingService
	{
		Task<IEnumerable<GeocodingResult>> GetAddressesAsync(string address);
		Task<IEnumerable<GeocodingResult>> GetAddressesAsync(ReadableAddress address, string Country);
	}
}
