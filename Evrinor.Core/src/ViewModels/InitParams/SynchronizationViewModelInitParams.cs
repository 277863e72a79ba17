/*
 * A mutable holder for a route's name, code, description and date code, plus an address with
 * coordinates and a vehicle type. The parameterless constructor leaves all eight properties at
 * their defaults for filling by property, and the other constructor sets them all.
 */
using Evrinor.Core.Models;

namespace Evrinor.Core.ViewModels.InitParams
{
	public class SynchronizationViewModelInitParams
	{
		public string RouteName { get; set; }
		public string RouteCode { get; set; }
		public string RouteDescription { get; set; }
		public ulong RouteDateCode { get; set; }
		public string ReadableAddress { get; set; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }
        public VehicleType VehicleType { get; set; }

        public SynchronizationViewModelInitParams()
		{
		}
		public SynchronizationViewModelInitParams(string routeName, string routeCode, string routeDescription, ulong routeDateCode, string readableAddress, double latitude, double longitude, VehicleType vehicleType)
		{
			RouteName = routeName;
			RouteCode = routeCode;
			RouteDescription = routeDescription;
			RouteDateCode = routeDateCode;
			ReadableAddress = readableAddress;
			Latitude = latitude;
			Longitude = longitude;
            VehicleType = vehicleType;
		}
	}
}
