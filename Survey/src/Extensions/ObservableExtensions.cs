using System;
using System.Reactive.Subjects;

namespace Survey.Extensions
{
    public static class ObservableExtensions
    {
        /// <summary>
        /// Connects the source at once and keeps it connected, so its work runs whether or not
        /// anyone subscribes.
        /// </summary>
        public static IObservable<T> PermanentConnect<T>(this IConnectableObservable<T> source)
        {
            source.Connect();
            return source;
        }
    }
}
