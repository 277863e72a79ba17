/*
 * Turns each broadcast it receives into a UTC timestamp pushed to DateChangeUtc subscribers, and
 * completes that stream when the receiver is disposed.
 */
using Android.Content;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System;

namespace Courier.Droid.Services
{
    public class DateChangeReceiver : BroadcastReceiver
    {
        private readonly ISubject<DateTimeOffset> _dateChangeUtc = new Subject<DateTimeOffset>();
        /// <summary>
        /// AsObservable hides the subject, so subscribers can listen but cannot push values
        /// themselves.
        /// </summary>
        public IObservable<DateTimeOffset> DateChangeUtc => _dateChangeUtc.AsObservable();

        public override void OnReceive(Context context, Intent intent)
        {
            _dateChangeUtc.OnNext(DateTimeOffset.UtcNow);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Completion is sent only on explicit disposal; a finalizer-driven call with
                // disposing false skips it.
                _dateChangeUtc.OnCompleted();
            }

            base.Dispose(disposing);
        }
    }
}
