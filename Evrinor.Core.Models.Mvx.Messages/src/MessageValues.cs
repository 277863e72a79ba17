/*
 * Read-only values of four messenger messages: cache validity, connection liveness, a timestamped
 * position and a route recalculation's state.
 */
using System;

namespace Evrinor.Core.Models.Mvx.Messages
{
    // The values the messages' constructors set.

    public partial class CacheValidationMessage
    {
        public bool CacheValid { get; }
        public TimeSpan CacheValidationThreshold { get; }
        public DateTimeOffset? LastUpdated { get; }
    }

    public partial class EndToEndConnectionCheckMessage
    {
        public bool ConnectionAlive { get; }
    }

    public partial class LocationMessage
    {
        public double Lat { get; }
        public double Lng { get; }
        public DateTime TimeStamp { get; }
    }

    public partial class RecalculateMessage
    {
        public RecalculationState State { get; }
        /// <summary>
        /// BaseMapsViewModel compares this with the last value seen; null never counts as a newer
        /// calculation.
        /// </summary>
        public DateTimeOffset? LastCalculationTimeUtc { get; }
    }
}
