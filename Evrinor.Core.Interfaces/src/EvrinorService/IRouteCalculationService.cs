/*
 * Declares one operation that computes arrivals for a given Route and returns nothing.
 */
using Evrinor.Core.Models;

namespace Evrinor.Core.Interfaces.EvrinorService
{
	public interface IRouteCalculationService
	{
		void CalculateArrivals(Route route);
	}
}
