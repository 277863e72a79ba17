using Evrinor.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;

namespace Evrinor.Core.Interfaces
{
	public interface IRouteService : IEvrinorService
	{
		/// <summary>
		/// True while a route stays claimed; ContinueClaimedRoute relies on this state.
		/// </summary>
		bool HasClaimedRoute { get; }

		/// <summary>
		/// Gets available/claimed routes that are or will be planned from a specific date.
		/// Will return claimed routes if none are available
		/// </summary>
		/// <param name="date">The date to start listing routes from. Default the current date</param>
		/// <param name="cancellationToken">Support cancellation token</param>
		/// <returns>The available/claimed routes</returns>
		Task<IList<RouteOverview>> GetAvailableRoutes(ulong? date = null, CancellationToken cancellationToken = default(CancellationToken));

		/// <summary>
		/// Gets available/claimed routes from cache or server that are or will be planned from a specific date.
		/// Will return claimed routes if none are available
		/// </summary>
		/// <param name="date">The date to start listing routes from. Default the current date</param>
		/// <param name="cancellationToken">Support cancellation token</param>
		/// <returns>The available/claimed routes</returns>
		Task<IList<RouteOverview>> GetLatestAvailableRoutes(ulong? date = null, CancellationToken cancellationToken = default(CancellationToken));
		/// <summary>
		/// Gets an overview of a route. A route overview is a light weight string representation of a route
		/// with information like number of packages, to deliver, total stops to visit etc.
		/// </summary>
		/// <param name="name">name of route</param>
		/// <param name="code">code of route</param>
		/// <param name="routedatecode">date key as YYYYMMDD</param>
		/// <param name="cancellationToken">support cancellation token</param>
		/// <returns>a route overview</returns>
		Task<RouteOverview> GetRouteOverview(string name, string code, ulong routedatecode, CancellationToken cancellationToken = default(CancellationToken));

		/// <summary>
		/// Done before starting the actual route. This may trigger a survey or some outside service that handles claiming/starting routes
		/// </summary>
		Task<bool> ClaimRoute(string name, string code, ulong routeDateCode, string extraPayload = null);

		/// <summary>
		/// Start a route that has not been started
		/// </summary>
		Task<bool> StartRoute(string name, string code, ulong routedatecode, string extraPayload = null);

		/// <summary>
		/// Continue to handle a route that has been claimed before
		/// </summary>
		Task<bool> ContinueClaimedRoute(string name, string code, ulong routeDateCode);

		/// <summary>
		/// Releases a claimed route
		/// </summary>
		Task<bool> UnclaimRoute(string name, string code, ulong routeDateCode, string questionaryAnswers = null);
	}
}
