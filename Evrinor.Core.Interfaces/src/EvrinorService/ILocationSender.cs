/*
 * Declares a sender that takes courier locations one at a time, starts and stops sending them, and
 * reports whether sending is active.
 */
using System.Threading.Tasks;
using Evrinor.Core.Models;

namespace Evrinor.Core.Interfaces.EvrinorService
{
	public interface ILocationSender
	{
		bool IsSendingLocations { get; }

		Task StartSendingLocations();

		void StopSendingLocations();

		void AddLocation(CourierLocation location);
	}
}
