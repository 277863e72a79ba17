using System;
using System.Reactive.Subjects;

namespace EvriNor.Mobile.Core.Extensions
{
    /// <summary>
    /// Extension methods for observables.
    /// </summary>
    public static class ObservableExtensions
    {
        /// <summary>
        /// Connects the source at once and keeps the connection for the source's lifetime, so a
        /// published sequence runs once and every subscriber shares it.
        /// </summary>
        public static IObservable<T> PermanentConnect<T>(this IConnectableObservable<T> source)
        {
            source.Connect();

            return source;
        }
    }
}
