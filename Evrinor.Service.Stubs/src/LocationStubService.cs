/*
 * Simulates a location provider by publishing fixed coordinates through the MvvmCross messenger
 * instead of reading a real sensor. Start publishes one starting point, then launches GetLocation,
 * which repeats a nine-point path every two seconds until Stop clears the flag or a newer loop
 * supersedes it. Every point sent through SendMessage is also kept as LastLocation, which
 * GetLastKnownLocationAsync returns.
 */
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
    public class LocationStubService : ILocationService
    {
        private IMvxMessenger _messenger;
        public IMvxMessenger Messenger => _messenger ?? (_messenger = Mvx.Resolve<IMvxMessenger>());
        public void Start()
        {
            var location = new LocationMessage(this, 52.075857, 5.027178);
            Task.Delay(1000);

            // This first point is published directly, not through SendMessage, so it does not
            // update LastLocation.
            Messenger.Publish(location);

            // Only starts a new loop when none is flagged as running, so repeated Start calls do
            // not stack loops.
            if(!_sendLocationMessages)
            { 
                var _task = new Task(GetLocation);
                _task.Start();
            }
        }

        public void Stop()
        {
            // The loop checks this flag only at the top of each pass, so it can still send the
            // rest of the current nine points, up to about 18 seconds.
            _sendLocationMessages = false;
        }

        private bool _sendLocationMessages = false;
        private int _loopId;

        public async void GetLocation()
        {
            _sendLocationMessages = true;
            // Each call takes a fresh id, so any older loop sees a newer value in _loopId and
            // exits at its next check.
            var loopId = Interlocked.Increment(ref _loopId);

            var StdDelay = 2000;

            while (_sendLocationMessages && loopId == Volatile.Read(ref _loopId))
            {
                SendMessage(new LocationMessage(this, 52.07292, 5.04609));
                await Task.Delay(StdDelay);
                SendMessage(new LocationMessage(this, 52.07128, 5.05352));
                await Task.Delay(StdDelay);
                SendMessage(new LocationMessage(this, 52.08107, 5.06264));
                await Task.Delay(StdDelay);
                SendMessage(new LocationMessage(this, 52.082644, 5.059011));
                await Task.Delay(StdDelay);
                SendMessage(new LocationMessage(this, 52.08391, 5.057938));
                await Task.Delay(StdDelay);
                SendMessage(new LocationMessage(this, 52.08573, 5.058196));
                await Task.Delay(StdDelay);
                SendMessage(new LocationMessage(this, 52.085809, 5.049698));
                await Task.Delay(StdDelay);
                SendMessage(new LocationMessage(this, 52.089026, 5.046694));
                await Task.Delay(StdDelay);
                SendMessage(new LocationMessage(this, 52.088921, 5.042188));
                await Task.Delay(StdDelay);
            }
        }

        public void SendMessage(LocationMessage message)
        {
            // Holds the default value until the first loop point is sent.
            LastLocation = message.ToGeoLocation();
            Messenger.Publish(message);
        }

        public GeoLocation LastLocation { get; set; }
        public Task<GeoLocation> GetLastKnownLocationAsync()
        {
            return Task.FromResult(LastLocation);
        }
    }
}
