using System;
using System.Collections.Generic;
using Courier.Models;

namespace Courier.Services.Eta.Interfaces
{
    public interface IDoneTimeCalculator
    {
        /// <summary>
        /// When the work at a stop is done, given when it can start.
        /// </summary>
        DateTimeOffset CalculateDoneTimeUtc(DateTimeOffset startTimeUtc, TimeSpan serviceTime, IEnumerable<TimeConstraint> timeConstraints);
    }
}
