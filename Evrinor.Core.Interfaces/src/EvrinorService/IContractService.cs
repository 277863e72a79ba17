using Evrinor.Core.Models;

namespace Evrinor.Core.Interfaces.EvrinorService
{
	/// <summary>
	/// Customer contract checks that depend on the domain.
	/// </summary>
	public interface IContractService
	{
		/// <summary>
		/// Checks whether the address has a pre-nine or pre-twelve contract
		/// </summary>
		/// <param name="address">The delivery address being examined</param>
		/// <returns>True if the delivery address has a pre-nine or pre-twelve contract.</returns>
		bool HasPreNineOrPreTwelveContract(string domain, DeliveryAddress address);
	}
}
