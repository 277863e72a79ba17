/*
 * A mutable holder for a stop and its route: the stop id, current-address and delivered flags,
 * vehicle type, route name, code, description and date code, and the end location's address and
 * coordinates. Every property has a public setter. The parameterless constructor allows filling it
 * property by property, while the other constructor sets all eleven values at once.
 */
using Evrinor.Core.Models;

namespace Evrinor.Core.ViewModels.InitParams
{
	public class StopViewModelInitParams 
	{
        public string StopId { get; set; }

        public bool IsCurrentAddressReallyTheCurrent { get; set; }

        public VehicleType VehicleType { get; set; }
        public string RouteName { get; set; }
        public string RouteCode { get; set; }
        public string RouteDescription { get; set; }
        public ulong RouteDateCode { get; set; }

        public string EndLocationReadableAddress { get; set; }
        public double EndLocationLatitude { get; set; }
        public double EndLocationLongitude { get; set; }
        public bool Delivered { get; set; }

        /// <summary>
        /// Leaves every property at its type's default until it is assigned.
        /// </summary>
        public StopViewModelInitParams()
		{
		}
        public StopViewModelInitParams(string stopId, bool isCurrentAddressReallyTheCurrent, VehicleType vehicleType, string routeName, string routeCode, string routeDescription, ulong routeDateCode, string endLocationReadableAddress, double endLocationLatitude, double endLocationLongitude, bool delivered)
		{
			StopId = stopId;
			IsCurrentAddressReallyTheCurrent = isCurrentAddressReallyTheCurrent;
			VehicleType = vehicleType;
			RouteName = routeName;
			RouteCode = routeCode;
			RouteDescription = routeDescription;
			RouteDateCode = routeDateCode;
			EndLocationReadableAddress = endLocationReadableAddress;
			EndLocationLatitude = endLocationLatitude;
			EndLocationLongitude = endLocationLongitude;
			Delivered = delivered;
		}
	}
}
