/*
 * Simulates the route backend with eleven fixed routes, all dated today, and artificial delays in
 * place of network calls. Callers list or look up routes, then claim or continue one, which sets
 * HasClaimedRoute and starts a background loop that now and then publishes a recalculation
 * message. Unclaiming clears the flag and stops that loop. The loop and its stop share
 * _sendMessages and _sendMessagesTask, so only one loop runs at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using Evrinor.Core.Models.Mvx.Messages;
using Evrinor.Core.Models.Utils;

namespace Evrinor.Service.Stubs
{
    // ReSharper disable once UnusedType.Global
    public class RouteStubService : BaseStubService, IRouteService
    {
        private IList<RouteOverview> _availableRoutes;
        private IList<DeliveryAddress> _addresses;        
        /// <summary>
        /// Milliseconds each simulated backend call waits.
        /// </summary>
        private const int DEFAULT_DELAY = 3000;
        /// <summary>
        /// Read by the SendMessages loop on each 300 ms pass; clearing it ends the loop.
        /// </summary>
        private bool _sendMessages;
        /// <summary>
        /// Non-null while a SendMessages loop is running; StartPollAndSendMessages uses it to
        /// refuse a second loop.
        /// </summary>
        private Task _sendMessagesTask;
        /// <summary>
        /// Starts 15 minutes in the past and is moved to now whenever a recalculation message is
        /// published.
        /// </summary>
        private DateTime _lastCalculation;
        /// <summary>
        /// Only used to delay the very first GetAvailableRoutes call.
        /// </summary>
        private int _countedRequests;

        public RouteStubService():base()
        {
            _availableRoutes = new List<RouteOverview>();
            _addresses = new List<DeliveryAddress>();
            _lastCalculation = DateTime.Now.AddMinutes(-15);

            // Local midnight of today in Unix milliseconds, so every route below shares the same
            // date code.
            var today = (ulong) Utils.ConvertToUnixTimeInMillisecondsUtc(DateTime.Today);
            var list = new List<RouteOverview>();
            list.Add(new RouteOverview("'s Hertogenbosch Noord", "A", today, 134, new TimeSpan(3, 12, 0), 12, 15,12,4, 2, _lastCalculation, RecalculationState.Completed, VehicleType.Car, null, 5));
            list.Add(new RouteOverview("Rondje Utrecht", "B", today, 60, new TimeSpan(0, 19, 0), 3, 15,12, 0,1, _lastCalculation, RecalculationState.Completed, VehicleType.Car, null, 16));
            list.Add(new RouteOverview("Route2", "A", today, 234, new TimeSpan(3, 12, 0), 40, 50, 0, 1,0, _lastCalculation, RecalculationState.Completed, VehicleType.Car));
            list.Add(new RouteOverview("Route2", "B", today, 34, new TimeSpan(0, 12, 0), 10, 50, 12, 5,3, _lastCalculation, RecalculationState.Completed, VehicleType.Car));
            list.Add(new RouteOverview("Route3", "A", today, 234, new TimeSpan(4, 16, 0), 40, 50, 10, 14,0, _lastCalculation, RecalculationState.Completed, VehicleType.Car));
            list.Add(new RouteOverview("Route3", "B", today, 111, new TimeSpan(7, 19, 0), 43, 43, 12, 15, 0, _lastCalculation, RecalculationState.Completed, VehicleType.Moped));
            list.Add(new RouteOverview("Route4", "A", today, 145, new TimeSpan(1, 11, 0), 75, 99, 9, 1, 0, _lastCalculation, RecalculationState.Completed, VehicleType.Moped));
            list.Add(new RouteOverview("Route4", "B", today, 164, new TimeSpan(3, 34, 0), 94, 94, 7, 12, 0, _lastCalculation, RecalculationState.Completed, VehicleType.Moped));
            list.Add(new RouteOverview("Route5", "A", today, 40, new TimeSpan(3, 1, 0), 12, 13,  12, 2, 0, _lastCalculation, RecalculationState.Completed, VehicleType.Moped));
            list.Add(new RouteOverview("Route5", "B", today, 10, new TimeSpan(1, 54, 0), 12, 13,  4, 3, 0, _lastCalculation, RecalculationState.Completed, VehicleType.Moped));
            list.Add(new RouteOverview("Route5", "C", today, 99, new TimeSpan(5, 7, 0), 12, 13, 12, 12, 0, _lastCalculation, RecalculationState.Completed, VehicleType.Bike));
            _availableRoutes = list;
        }

        public bool HasClaimedRoute { get; private set; }

        public async Task<IList<RouteOverview>> GetAvailableRoutes(ulong? date = null,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only the first call waits DEFAULT_DELAY; later calls answer at once.
            if (_countedRequests == 0)
            {
                await Task.Delay(DEFAULT_DELAY);
            }
            
            _countedRequests++;

            if (date != null)
            {
                // Matches on local calendar day rather than exact timestamp, so any date code
                // within today selects all eleven routes.
                LogService.InfoFormat("Retreiving available routes for {0}", date);
                // Returns a filtered copy of the routes of that day, but without a date the caller
                // gets the internal list itself.
                return _availableRoutes.Where(x => Utils.UnixTimeInMilisecondsToDateTimeUtc(x.RouteDateCode).ToLocalTime().Date == Utils.UnixTimeInMilisecondsToDateTimeUtc(date.Value).ToLocalTime().Date).ToList();
            }

            LogService.Info("Retreiving available routes");
            LogService.InfoFormat("Found {0} routes", _availableRoutes.Count);
            return _availableRoutes;
        }

        public Task<IList<RouteOverview>> GetLatestAvailableRoutes(ulong? date = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return GetAvailableRoutes(date, cancellationToken);
        }

        public async Task<RouteOverview> GetRouteOverview(string name, string code, ulong routeDateCode,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            await Task.Delay(DEFAULT_DELAY);

            // Names repeat across routes, such as Route2 with codes A and B, so all three values
            // are needed to pick one route; no match yields null.
            var predicate = new Func<RouteOverview, bool>(v => v.Name == name &&
                                                              v.Code == code &&
                                                              v.RouteDateCode == routeDateCode);

            return _availableRoutes.FirstOrDefault(predicate);
        }

        public async Task<bool> ClaimRoute(string name, string code, ulong routeDateCode, string extraPayload)
        {
            await Task.Delay(DEFAULT_DELAY);
            HasClaimedRoute = true;

            // Awaits only the start of the loop, not the loop itself.
            await StartPollAndSendMessages(name, code, routeDateCode);
            return true;
        }

        /// <summary>
        ///     Start a route in the backend. This will indicate that the courier has started his route.
        /// </summary>
        /// <param name="name">Name of the route to start.</param>
        /// <param name="code">Code of the route to start.</param>
        /// <param name="routedatecode">Date code of the route to start.</param>
        /// <param name="extraPayload">Text for extra info. Can be left empty.</param>
        /// <returns>Returns after the route has start.</returns>
        public async Task<bool> StartRoute(string name, string code, ulong routedatecode, string extraPayload = null)
        {
            await Task.Delay(DEFAULT_DELAY);
            return true;
        }


        public async Task<bool> ContinueClaimedRoute(string name, string code, ulong routeDateCode)
        {
            await Task.Delay(DEFAULT_DELAY);
            HasClaimedRoute = true;

            // Same path as ClaimRoute, so continuing behaves exactly like a fresh claim here.
            await StartPollAndSendMessages(name, code, routeDateCode);
            return true;
        }

        public void SetPollRouteUpdatesSleepTime(TimeSpan SleepTime)
        {

        }

        public async Task StartPollAndSendMessages(string name, string code, ulong routeDateCode)
        {
            if (_sendMessagesTask == null)
            {
                _sendMessages = true;
                // StartNew wraps the async SendMessages in an outer task; awaiting it unwraps the
                // inner task, which is what gets stored.
                _sendMessagesTask = await Task.Factory.StartNew(() => SendMessages());
            }
        }

        public async Task StopPollAndSendMessages()
        {
            if (_sendMessagesTask != null)
            {
                // The running loop notices this within about 300 ms and exits.
                _sendMessages = false;
                // Cleared at once so a new claim can start a fresh loop straight away.
                _sendMessagesTask = null;
            }
        }

        public async Task SendMessages()
        {
            var messenger = Mvx.Resolve<IMvxMessenger>();

            _sendMessages = true;
            var rnd = new Random();

            try
            {
                while (_sendMessages)
                {
                    // Next(1, 25) returns 1 to 24, so each pass has a 1 in 24 chance; at 300 ms
                    // per pass that averages one message about every 7.2 seconds.
                    if (rnd.Next(1, 25) == 1)
                    {
                        _lastCalculation = DateTime.Now;
                        // The timestamp is sent in UTC even though _lastCalculation is kept in
                        // local time.
                        messenger.Publish(new RecalculateMessage(this, RecalculationState.Completed, _lastCalculation.ToUniversalTime()));
                    }

                    await Task.Delay(300);
                }
            }
            catch (Exception ex)
            {
                LogService.Error("Could not send message", ex);
            }
            // Clears the reference when the loop ends, including after an exception, so a later
            // claim can start again.
            _sendMessagesTask = null;
        }

        public async Task<bool> UnclaimRoute(string name, string code, ulong routeDateCode,
            string questionaryAnswers = null)
        {
            await Task.Delay(DEFAULT_DELAY);
            HasClaimedRoute = false;
            // Not awaited, but StopPollAndSendMessages contains no await, so its body finishes
            // before this line returns.
            StopPollAndSendMessages();
            return true;
        }
    }
}
