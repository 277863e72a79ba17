/*
 * Declares a route updater that polls and sends messages for one route, reports whether it is
 * running, and raises an event on shutdown.
 */
using System;

namespace Evrinor.Core.Interfaces.EvrinorService
{
	public interface IRouteUpdater
	{
		event EventHandler OnRouteUpdateShutdown;
		bool IsRouteUpdateRunning { get; }
		void StartPollAndSendMessages(string name, string code, ulong routeDateCode);

		void StopPollAndSendMessages();

		void ResetShutdownTimer();
	}
}
