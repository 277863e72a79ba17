/*
 * Declares controls to start route updates and location upload, reset the route update timer, and
 * stop the service.
 */
namespace Evrinor.Core.Interfaces.EvrinorService
{
	public interface IRouteMaintenanceServiceManager
	{
		/// <summary>
		/// A route is identified here by its name, code and numeric date code together.
		/// </summary>
		void StartRouteUpdate(string routeName, string routeCode, ulong routeDateCode);
		void StartLocationUpload();
		void ResetRouteUpdateTimer(string routeName, string routeCode, ulong routeDateCode);
		void StopService();
	}
}
