/*
 * Exposes the receiver's scans as a shared stream whose subscriptions drive broadcast
 * registration. The first subscription to ScannedTags registers the receiver with the application
 * context for the scanner action, and disposing the last one unregisters it. Each scan is logged
 * on the way through and then forwarded to every current subscriber. Start and Stop are only
 * called from that subscription pipeline, so registering and unregistering stay paired.
 */
using Android.App;
using Android.Content;
using EvriNor.Mobile.Core.Services.Interfaces;
using EvriNor.Mobile.Scan.Android.Physical;
using EvriNor.Mobile.Scan.Models;
using EvriNor.Mobile.Scan.Services.Interfaces;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace EvriNor.Mobile.Scan.Android.Physical
{
    public class DataWedgeScanService : IScanService
    {
        private readonly DataWedgeReceiver _dataWedgeReceiver;
        private readonly ILoggingService _loggingService;

        public DataWedgeScanService(DataWedgeReceiver dataWedgeReceiver = null, ILoggingService loggingService = null)
        {
            _loggingService = loggingService;
            // Without an injected receiver, a new one is built that shares this logger.
            _dataWedgeReceiver = dataWedgeReceiver ?? new DataWedgeReceiver(_loggingService);
            // Publish().RefCount() makes all subscribers share one inner subscription, so Start
            // runs once per group of overlapping subscribers rather than once each. A subscription
            // made after all earlier ones were disposed starts it again.
            ScannedTags = Observable.Create<PhysicalTag>(
                observer =>
                {
                    Start();
                    // Disposing the composite ends the ScanData subscription and calls Stop to
                    // unregister the receiver.
                    return new CompositeDisposable(
                        _dataWedgeReceiver.ScanData
                            .Do(physicalTag =>
                                _loggingService?.Information("Barcode {barcode} scanned", physicalTag.Id))
                            .Subscribe(observer.OnNext, observer.OnError, observer.OnCompleted),
                        Disposable.Create(Stop)
                    );
                }).Publish().RefCount();
            _loggingService?.Information("Created");
        }

        public IObservable<PhysicalTag> ScannedTags { get; }

        private void Start()
        {
            _loggingService?.Information("Starting");
            // The filter uses the same constant the DataWedge profile is configured to broadcast,
            // so the receiver sees those intents.
            var filter = new IntentFilter(Constants.DataWedgeIntentAction);
            Application.Context.RegisterReceiver(_dataWedgeReceiver, filter);
            _loggingService?.Information("Started");
        }

        private void Stop()
        {
            _loggingService?.Information("Stopping");
            Application.Context.UnregisterReceiver(_dataWedgeReceiver);
            _loggingService?.Information("Stopped");
        }
    }
}
