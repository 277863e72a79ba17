/*
 * Buffers courier positions and uploads them in batches on a background task. AddLocation appends
 * to a shared list under a lock. StartSendingLocations launches a loop that sends whatever is
 * buffered, then waits for the profile's upload delay or until cancelled, and StopSendingLocations
 * cancels that loop. The cancellation token source doubles as the running flag, so a second start
 * while a loop runs only logs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using QualaDor.Plugins.Logger;
using MvvmCross;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Interfaces.EvrinorService;
using Evrinor.Core.Models;

namespace Evrinor.Core.Services
{
    public class LocationSender : ILocationSender
    {
        private readonly List<CourierLocation> listOfLocations = new List<CourierLocation>();
        private readonly ILogService logService = Mvx.Resolve<ILogService>();
        private readonly IEvrinorProfile profileService = Mvx.Resolve<IEvrinorProfile>();
        private readonly IDeliveryService deliveryService = Mvx.Resolve<IDeliveryService>();

        /// <summary>
        /// Non-null exactly while a loop is meant to run. Clearing it in StopSendingLocations lets
        /// a later start create a fresh loop.
        /// </summary>
        private volatile CancellationTokenSource cancellationTokenSource = null;

        public bool IsSendingLocations => cancellationTokenSource != null;

        public void AddLocation(CourierLocation location)
        {
            // The list is locked because it is also read and trimmed on the sending task.
            lock (listOfLocations)
            {
                listOfLocations.Add(location);
            }
        }

        public async Task StartSendingLocations()
        {
            if (IsSendingLocations)
            {
                logService.Info("The thread which sends the locations was already started");
                return; //Already sending current location in GPS
            }

            cancellationTokenSource = new CancellationTokenSource();
            var token = cancellationTokenSource.Token;
            // The delay is read once here, so a changed LocationUploadDelay only applies after a
            // stop and a restart.
            var sleepTime = profileService.LocationUploadDelay;

            // The task is not awaited, so this method returns as soon as the loop is queued.
            Task.Factory.StartNew(() => StartSendingLocations(sleepTime, token), token);
        }

        public void StopSendingLocations()
        {
            if (IsSendingLocations)
            {
                cancellationTokenSource.Cancel();
                // The loop already holds the token, so it sees the cancellation even though the
                // field is cleared.
                cancellationTokenSource = null;
            }
        }

        private async Task StartSendingLocations(TimeSpan sleepTime, CancellationToken cancelToken)
        {
            while (true)
            {
                if (cancelToken.IsCancellationRequested)
                {
                    return;
                }

                await SendLocations();
                // This blocks for up to sleepTime, but cancelling signals the token's wait handle,
                // so the wait ends early and the check at the top of the loop exits.
                WaitHandle.WaitAny(new[] { cancelToken.WaitHandle }, sleepTime);
            }
        }

        private async Task SendLocations()
        {
            List<CourierLocation> batch;
            lock (listOfLocations)
            {
                if (listOfLocations.Count == 0)
                    return;
                // A copy is sent so that new positions can be added while the upload is in flight.
                batch = listOfLocations.ToList();
            }

            // The user and route details of the first buffered position are used for the whole
            // batch.
            var first = batch.First();

            try
            {
                await deliveryService.SendLocations(first.UserName, first.RouteName, first.RouteCode, first.RouteDate,
                    batch.Select(x => x.Location).ToList());
            }
            catch (Exception)
            {
                // Nothing is removed on failure, so the same positions plus any newer ones are
                // retried on the next pass.
                return;
            }

            // Only the positions that were sent are removed; later ones stay for the next pass.
            lock (listOfLocations)
            {
                // RemoveRange from index 0 works because AddLocation only appends, so the first
                // batch.Count entries are the ones sent. For example, if 5 were sent while 2 more
                // arrived, those 2 remain.
                listOfLocations.RemoveRange(0, batch.Count);
            }
        }
    }
}
