/*
 * Receives scanner broadcasts and ignores any intent whose action is not the scanner action. For
 * the rest, it tries each extractor on the intent in turn and pushes the first non-null tag to
 * subscribers of ScanData. The subject belongs to the instance, so subscribers only see tags from
 * intents handled by this receiver object. The extractor list is static and shared by all
 * instances.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using EvriNor.Mobile.Core.Services.Interfaces;
using EvriNor.Mobile.Scan.Models;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace EvriNor.Mobile.Scan.Android.Physical
{
    [BroadcastReceiver]
    public class DataWedgeReceiver : BroadcastReceiver
    {
        /// <summary>
        /// Order matters: the DataWedge extra is tried before the plain "data" extra, so an intent
        /// carrying both yields the DataWedge value.
        /// </summary>
        private static readonly IList<IBarcodeExtractor> Extractors = new List<IBarcodeExtractor>
        {
            new DataWedgeExtractor(),
            new BasicExtractor()
        };

        private readonly ILoggingService _loggingService;
        private readonly ISubject<PhysicalTag> _scanData = new Subject<PhysicalTag>();

        public DataWedgeReceiver(ILoggingService loggingService = null)
        {
            _loggingService = loggingService;
        }

        public DataWedgeReceiver()
        {
        }

        public IObservable<PhysicalTag> ScanData => _scanData.AsObservable();

        public override void OnReceive(Context context, Intent intent)
        {
            _loggingService?.Information("Intent {action} received", intent?.Action);
            // A null intent or null action compares as not true and returns early; the literal
            // here has the same value as Constants.DataWedgeIntentAction.
            if (intent?.Action?.Equals("barcodescanner.RECVR") != true)
            {
                return;
            }

            foreach (var extractor in Extractors)
            {
                var physicalTag = extractor.ExtractScannedBarcode(intent);
                if (physicalTag != null)
                {
                    _loggingService?.Information("Data: {data}", physicalTag);
                    _scanData.OnNext(physicalTag);
                    // Returning after the first hit means at most one tag is emitted per intent.
                    return;
                }
            }
        }
    }
}
