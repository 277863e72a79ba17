/*
 * Read-only route summary whose properties are set only by the public constructor, with
 * ScheduledDate derived on demand from RouteDateCode.
 */
using System;
using Evrinor.Core.Models.Utils;

namespace Evrinor.Core.Models.Navigation
{
    public class SimpleRoute
    {
        public String Name { get; private set; }
        public String Code { get; private set; }
        public ulong RouteDateCode { get; private set; }
        /// <summary>
        /// Recomputed from RouteDateCode by a Utils conversion on every read, never stored.
        /// </summary>
        public DateTime ScheduledDate => Utils.Utils.UnixTimeInMilisecondsToDateTimeUtc(RouteDateCode);
        public RecalculationState RecalculationState { get; private set; }
        public DateTimeOffset LastCalculationTimeUtc { get; private set; }

        /// <summary>
        /// Leaves every property at its default, for example Name null and RouteDateCode zero.
        /// </summary>
        protected SimpleRoute()
        {
            
        }
        
        public SimpleRoute(String name, String code , ulong routeDateCode, RecalculationState recalculationState, DateTimeOffset lastCalculationTimeUtc)
        {
            Name = name;
            Code = code;
            RouteDateCode = routeDateCode;
            RecalculationState = recalculationState;
            LastCalculationTimeUtc = lastCalculationTimeUtc;
        }
        
    }
}
