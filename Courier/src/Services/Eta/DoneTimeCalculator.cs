/*
 * Computes when work at a stop finishes: service starts at the later of the arrival time and the
 * merged constraints' earliest delivery time, and the service time is added to that.
 */
using System;
using System.Collections.Generic;
using Courier.Converters.Interfaces;
using Courier.Models;
using Courier.Services.Eta.Interfaces;
using Splat;

namespace Courier.Services.Eta
{
    public class DoneTimeCalculator : IDoneTimeCalculator
    {
        private readonly ITimeConstraintConverter _timeConstraintConverter;

        public DoneTimeCalculator(ITimeConstraintConverter timeConstraintConverter = null)
        {
            _timeConstraintConverter = timeConstraintConverter ?? Locator.Current.GetService<ITimeConstraintConverter>();
        }

        public DateTimeOffset CalculateDoneTimeUtc(DateTimeOffset startTimeUtc, TimeSpan serviceTime, IEnumerable<TimeConstraint> timeConstraints)
        {
            var deliverAfterUtc = _timeConstraintConverter.Merge(timeConstraints)?.DeliverAfterUtc;
            // A null merge result or a null DeliverAfterUtc makes the lifted comparison false, so
            // the start time is used. Example: start 10:00, deliver-after 10:30, service 15 min
            // gives 10:45; with deliver-after 09:30 it gives 10:15.
            return (deliverAfterUtc > startTimeUtc ? deliverAfterUtc.Value : startTimeUtc) + serviceTime;
        }
    }
}
