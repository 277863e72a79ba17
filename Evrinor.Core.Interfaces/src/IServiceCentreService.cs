/*
 * Declares two ways to list service centres, each taking a CancellationToken, and a setter for the
 * chosen centre that returns a UserState.
 */
using Evrinor.Core.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Evrinor.Core.Interfaces
{
	public interface IServiceCentreService : IEvrinorService
	{
		Task<IList<ServiceCentre>> GetServiceCentres(CancellationToken cancellationToken);
		Task<IList<ServiceCentre>> GetLatestGetServiceCentres(CancellationToken cancellationToken);

		Task<UserState> SetServiceCentre(ServiceCentre serviceCentre);
	}
}
