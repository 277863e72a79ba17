/*
 * An immutable holder for a route description, a readable address with its latitude and longitude,
 * and a vehicle type. The constructor sets each value once, and getter-only properties expose
 * them.
 */
using Evrinor.Core.Models;

namespace Evrinor.Core.ViewModels.InitParams
{
	public class FinishViewModelInitParams
	{
	    public string RouteDescription { get; }
	    public string ReadableAddress { get; }
	    public double Latitude { get; }
	    public double Longitude { get; }
	    public VehicleType VehicleType { get; }

	    public FinishViewModelInitParams(string routeDescription, string readableAddress, double latitude, double longitude, VehicleType vehicleType)
		{
			RouteDescription = routeDescription;
			ReadableAddress = readableAddress;
			Latitude = latitude;
			Longitude = longitude;
			VehicleType = vehicleType;
		}
	}
}
