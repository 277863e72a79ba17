/*
 * Declares navigation for a given vehicle type to a DeliveryAddress, to a StartEndLocation, or to
 * a readable address with optional coordinates.
 */
using Evrinor.Core.Models;
using Evrinor.Core.Models.Interface;
using static Evrinor.Core.Models.Address;

namespace Evrinor.Core.Interfaces
{
	public interface IRouteNavigationService
	{
		void NagivateToAddress(DeliveryAddress address, VehicleType VehicleType);
		void NagivateToAddress(StartEndLocation startEndLocation, VehicleType VehicleType);
		void NagivateToAddress(string readableAddress, double? latitude, double? longitude, Evrinor.Core.Models.VehicleType vehicleType);
	}
}
