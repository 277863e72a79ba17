using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Plugin.Connectivity;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models.Mvx.Messages;

namespace Evrinor.Service.Refit.Services
{
    public class HealthService : BaseEvrinorService, IHealthService
    {
        private volatile bool _isHealthCheckRunning;
        private volatile bool _isCacheCheckRunning;

        public bool IsHealthAlreadyBeingChecked => _isHealthCheckRunning;
        public bool IsCacheAlreadyBeingChecked => _isCacheCheckRunning;

        public HealthService(IEvrinorRestService restService) : base(restService)
        {
        }

        /// <summary>
        /// Create a simple check with a call against the back-end service. If we get an answer, that would then
        /// indicate to us if we can access the back-end.
        /// </summary>
        /// <returns>bool to indicate if we have contact with the backend</returns>
        public async Task<bool> IsRemoteReachable(int msTimeout = 5000)
        {
            return await ValidateEndToEndConnection(msTimeout);
        }

        /// <summary>
        /// Starts a full connection check against the backend (tcp is validated and, if successful, a health-check is done)
        /// and sends a message containing the result. This will be run until a cancellation token is triggered. So make sure to have a way of cancelling this method.
        /// </summary>
        /// <param name="msTimeout">The timeout for the ping that a device might not be available on the remote side.</param>
        /// <param name="msInterval">Interval between each iteration. When the method started, you could cancel this wait period as well.</param>
        /// <param name="token">The cancellation token to cancel the retrieval of a connection and sending of the message indicating this</param>
        public async Task CheckRemoteReachable(int msTimeout = 5000, int msInterval = 30000,
            CancellationToken token = default(CancellationToken))
        {
            // Set before the loop so IsHealthAlreadyBeingChecked is true even while the first
            // check is still awaiting the network.
            _isHealthCheckRunning = true;
            do
            {
                if (token.IsCancellationRequested)
                {
                    break;
                }

                // TCP reachability on port 443 of the base URL is checked first; the health
                // endpoint is only called when that succeeds, so an offline device skips the
                // slower HTTP call.
                var isConnectedToBackend = await ValidateEndToEndConnection(msTimeout);
                if (isConnectedToBackend)
                {
                    isConnectedToBackend = await ValidateHealthCheck();
                }

                // Published every iteration, including on failure, so subscribers always get the
                // latest state rather than only changes.
                Messenger.Publish(new EndToEndConnectionCheckMessage(this, isConnectedToBackend));
            } while (!token.WaitHandle.WaitOne(msInterval));

            // Reached only after cancellation; the flag is cleared here, so an exception thrown
            // inside the loop leaves it set.
            LogService.Info("Stopping checking for remote connection. Token was cancelled");
            _isHealthCheckRunning = false;
            LogService.Info("CheckRemoteReachable has stopped");
        }

        /// <summary>
        /// Validate if the history we currently have is not exceeding the <see cref="maxTimeCacheExpiration"/>. When the history
        /// has a possibility of being too old, a message will get published, containing the fact that the cache is outdated
        /// 
        /// This check will be repeated until a cancellation is requested.
        /// </summary>
        /// <param name="maxTimeCacheExpiration">The time-frame that the last known status may have between the current timestamp</param>
        /// <param name="msInterval">Interval between each iteration. When the method started, you could cancel this wait period as well.</param>
        /// <param name="token">The cancellation token to cancel the retrieval of route update and validation against the cache-expiration-time</param>
        public async Task ValidateCacheValidity(TimeSpan maxTimeCacheExpiration, int msInterval = 30000,
            CancellationToken token = default(CancellationToken))
        {
            // Set before the loop so IsCacheAlreadyBeingChecked reports true from the first
            // iteration.
            _isCacheCheckRunning = true;
            do
            {
                if (token.IsCancellationRequested)
                {
                    break;
                }

                // A missing cached route is not an error; the loop keeps waiting and retries after
                // msInterval until one appears or the token is cancelled.
                var route = await GetCachedSimpleRoute();
                if (route == null)
                {
                    LogService.Info(
                        "Could not retrieve simple route from our cache. Waiting for it to become available");
                }
                else
                {
                    await ValidateCacheValidityAndSendMessage(maxTimeCacheExpiration, route.Name, route.Code,
                        route.RouteDateCode);
                }
            } while (!token.WaitHandle.WaitOne(msInterval));

            LogService.Info("Stopping checking for cache validity. Token was cancelled");
            _isCacheCheckRunning = false;
            LogService.Info("ValidateCacheValidity has stopped");
        }

        private async Task<bool> ValidateEndToEndConnection(int timeOut)
        {
            return await CrossConnectivity.Current.IsRemoteReachable(RestService.BaseUrl,
                443, timeOut);
        }

        /// <summary>
        /// Any exception from the health call counts as unreachable and is logged instead of being
        /// rethrown, so the polling loop keeps running.
        /// </summary>
        private async Task<bool> ValidateHealthCheck()
        {
            try
            {
                await RestService.CheckHealth();
                return true;
            }
            catch (Exception e)
            {
                LogService.Error("Error while checking health.", e);
            }

            return false;
        }
    }
}
