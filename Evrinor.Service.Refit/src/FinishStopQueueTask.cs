/*
 * Queued job that reports one stop's delivery outcome to the REST service and then asks the
 * delivery service to refresh the route. The constructors capture the stop, courier, service
 * centre and extensions; the longer one also marks the stop as out of sequence. Start sends the
 * report first, and only a failure there makes the run fail. Once the report succeeds, any failure
 * in the route refresh is logged or turned into a logout message and does not affect the result.
 */
using QualaDor.Plugins.Logger;
using QualaDor.Plugins.Queue;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using Evrinor.Core.Models.Mvx.Messages;
using Evrinor.Service.Refit.RestObjects;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Evrinor.Service.Refit
{
    public class FinishStopQueueTask : QueuedTask, IQueuedTask
    {
        public string Name { get; set; }

        public string Code { get; set; }

        public ulong RouteDateCode { get; set; }

        public string ParcelId { get; set; }

        public bool Delivered { get; set; }

        public IList<LegExtension> Extensions { get; set; }

        public DateTime DeliveredDateTime { get; set; }

        public GeoLocation DeliveryLocation { get; set; }

        public bool OutOfSequence { get; set; }

        public GeoLocation GeoLocationForRecalculation { get; set; }

        public Courier User { get; set; }

        public ServiceCentre Svc { get; set; }

        public FinishStopQueueTask()
            : base()
        {
            // The shared queue runs these jobs one at a time and retries a failed one. The retry is
            // decided only by the result Start returns, so the first call must be safe to repeat.
            this.Behavior = TaskBehavior.RetryIfFailed;
        }

        /// <summary>
        /// Leaves OutOfSequence false and GeoLocationForRecalculation null, so tasks built this way
        /// are treated as in-sequence stops.
        /// </summary>
        public FinishStopQueueTask(string name, string code, ulong routeDateCode, string parcelId, bool delivered, Courier user, ServiceCentre svc, IList<LegExtension> extensions, GeoLocation deliveryLocation)
            : this()
        {
            this.Name = name;
            this.Code = code;
            this.RouteDateCode = routeDateCode;
            this.ParcelId = parcelId;
            this.Delivered = delivered;
            this.Extensions = extensions;
            this.User = user;
            this.Svc = svc;
            this.DeliveryLocation = deliveryLocation;
            // The timestamp uses the local clock when the task is built, not when it runs. A
            // retried run therefore still reports the original delivery time, and the same value
            // tags the route refresh.
            this.DeliveredDateTime = DateTime.Now;
        }

        /// <summary>
        /// Sets OutOfSequence to true and requires a recalculation location. The chained
        /// constructor has already assigned every other field before the null check runs.
        /// </summary>
        public FinishStopQueueTask(string name, string code, ulong routeDateCode, string parcelId, bool delivered, Courier user, ServiceCentre svc, IList<LegExtension> extensions, GeoLocation deliveryLocation, GeoLocation geoLocationForRecalculation)
            : this(name, code, routeDateCode, parcelId, delivered, user, svc, extensions, deliveryLocation)
        {
            if (geoLocationForRecalculation == null)
            {
                throw new ArgumentNullException(nameof(geoLocationForRecalculation), "This parameter could not be null.");
            }

            this.OutOfSequence = true;

            this.GeoLocationForRecalculation = geoLocationForRecalculation;
        }

        public override async Task<TaskResult> Start()
        {
            try
            {
                // Any exception here, including refused access or a lost connection, leads to
                // a failed run, retried at the back of the queue. The refresh below is skipped until the report succeeds.
                await Mvx.Resolve<IEvrinorRestService>()
                    .ExecuteSetDeliveredState(this.Name, this.Code, this.RouteDateCode, this.ParcelId, this.Delivered, this.User, this.Svc, this.Extensions, this.DeliveredDateTime, this.DeliveryLocation);
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILogService>().Error("Error in start task. Cannot execute set delivered state", ex);
                return TaskResult.Failed;
            }

            try
            {
                // The default token means the refresh cannot be cancelled from here. The string is
                // the class name, method name and delivery time joined by dots, for example
                // "FinishStopQueueTask.Start.<time>".
                await Mvx.Resolve<IDeliveryService>().UpdateRoute(default(System.Threading.CancellationToken), $"{nameof(FinishStopQueueTask)}.{nameof(this.Start)}.{this.DeliveredDateTime}");
            }
            catch (UnauthorizedAccessException)
            {
                // The task itself is the message sender. Even after this logout message, the run
                // still returns Successful because the report already went through.
                Mvx.Resolve<IMvxMessenger>().Publish<UserWasLoggedOutMessage>(new UserWasLoggedOutMessage(this));
            }
            catch (ConnectionException)
            {
                // A missing connection is logged as info only, since the route can be refreshed
                // later.
                Mvx.Resolve<ILogService>().Info($"Warning: No connection while updating route.");
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILogService>().Error($"Warning: Updating route failed, should not be an issue.", ex);
            }

            // This line is reached whenever the report succeeded, whatever happened during the
            // refresh. Refresh errors therefore never make the queue send the delivered state
            // again.
            return TaskResult.Successful;
        }
    }
}
