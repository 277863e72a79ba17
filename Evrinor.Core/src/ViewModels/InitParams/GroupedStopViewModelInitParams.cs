/*
 * An immutable holder for a stop id, a current-address flag, a vehicle type and a delivered flag.
 * The constructor sets each value once, and getter-only properties expose them.
 */
using Evrinor.Core.Models;

namespace Evrinor.Core.ViewModels.InitParams
{
	public class GroupedStopViewModelInitParams
	{
	    public string StopId { get; }
	    public bool IsCurrentAddressReallyTheCurrent { get; }
	    public VehicleType VehicleType { get; }
	    public bool Delivered { get; }

	    public GroupedStopViewModelInitParams(string stopId, bool isCurrentAddressReallyTheCurrent, VehicleType vehicleType, bool delivered)
		{
			StopId = stopId;
			IsCurrentAddressReallyTheCurrent = isCurrentAddressReallyTheCurrent;
			VehicleType = vehicleType;
			Delivered = delivered;
		}
	}
}
