using System.Collections.Generic;
using System.Linq;
using Courier.Converters.Interfaces;
using Courier.Models;

namespace Courier.Converters
{
    /// <summary>
    /// Merges time constraints into the window all of them allow: the latest "after" and the
    /// earliest "before". The merged window takes the most binding type (communicated, then
    /// contract, then proposed).
    /// </summary>
    public class TimeConstraintConverter : ITimeConstraintConverter
    {
        public TimeConstraint Merge(IEnumerable<TimeConstraint> timeConstraints)
        {
            var constraints = timeConstraints?.Where(constraint => constraint != null).ToList();
            if (constraints == null || !constraints.Any())
            {
                return null;
            }

            return new TimeConstraint
            {
                DeliverAfterUtc = constraints.Max(constraint => constraint.DeliverAfterUtc),
                DeliverBeforeUtc = constraints.Min(constraint => constraint.DeliverBeforeUtc),
                Type = constraints.Max(constraint => constraint.Type)
            };
        }
    }
}
