using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using Evrinor.Core.Models.Mvx.Messages;

namespace Evrinor.Service.Stubs
{
    // ReSharper disable once UnusedType.Global
    public class HealthStubService : IHealthService
    {
        /// <summary>
        /// Volatile because the polling loops write these flags on whatever thread runs them while
        /// other threads read them through the IsXAlreadyBeingChecked properties.
        /// </summary>
        private volatile bool _isHealthCheckRunning;
        private volatile bool _isCacheCheckRunning;
        /// <summary>
        /// Static, so every instance shares one messenger, resolved lazily on first use rather than
        /// in the constructor.
        /// </summary>
        private static IMvxMessenger _messenger;

        public bool IsHealthAlreadyBeingChecked => _isHealthCheckRunning;
        public bool IsCacheAlreadyBeingChecked => _isCacheCheckRunning;

        public HealthStubService()
        {
          
        }

        public IMvxMessenger Messenger => _messenger ?? (_messenger = Mvx.Resolve<IMvxMessenger>());

        public async Task<bool> IsRemoteReachable(int msTimeout = 5000)
        {
            // Fakes network latency; msTimeout has no effect, and the result is random either way.
            await Task.Delay(300);
            return GetRandomBoolean();
        }

        /// <summary>
        ///     Checks the end-to-end connection and sends a Evrinor.Core.Models.Mvx.Messages.EndToEndConnectionCheckMessage
        ///     on each check.
        /// </summary>
        /// <param name="token">cancellation token to support cancelling the polling.</param>
        /// <returns>Returns a task allowing this method to be awaited async.</returns>
        public async Task CheckRemoteReachable(int msTimeout = 5000, int msInterval = 30000,
            CancellationToken token = default(CancellationToken))
        {
            // The first check always runs at once; after that, WaitOne blocks the calling thread
            // for msInterval ms, and it returns true when the token is cancelled, which ends the
            // loop.
            do
            {
                if (token.IsCancellationRequested)
                    break;

                // Set inside the loop, so the flag only reads true once a check has actually
                // started.
                _isHealthCheckRunning = true;

                var isSuccessfull = GetRandomBoolean();
                Messenger.Publish(new EndToEndConnectionCheckMessage(this, isSuccessfull));
            } while (!token.WaitHandle.WaitOne(msInterval));

            // Reached either on cancellation or when the token was already cancelled at entry.
            _isHealthCheckRunning = false;
        }

        /// <summary>
        ///     Checks the cache valididy and sends a Evrinor.Core.Models.Mvx.Messages.CacheValidationMessage
        ///     on each check.
        /// </summary>
        /// <param name="maxTimeCacheExpiration">The maximum time the cache is valid.</param>
        /// <param name="token">cancellation token to support cancelling the polling.</param>
        /// <returns>Returns a task allowing this method to be awaited async.</returns>
        public async Task ValidateCacheValidity(TimeSpan maxTimeCacheExpiration,
            int msInterval = 30000, CancellationToken token = default(CancellationToken))
        {
            // Same polling shape as CheckRemoteReachable: publish now, then block the thread on
            // the wait handle for msInterval ms between checks.
            do
            {
                if (token.IsCancellationRequested)
                    break;

                _isCacheCheckRunning = true;

                var isSuccessfull = GetRandomBoolean();

                Messenger.Publish(new CacheValidationMessage(
                    this,
                    isSuccessfull,
                    maxTimeCacheExpiration));

            } while (!token.WaitHandle.WaitOne(msInterval));

            _isCacheCheckRunning = false;
        }

        private static bool GetRandomBoolean()
        {
            // A new Random on each call is seeded from the clock, so calls close together can
            // yield the same value; an even number out of 0..99 gives roughly 50/50.
            return new Random().Next(100) % 2 == 0;
        }
    }
}
