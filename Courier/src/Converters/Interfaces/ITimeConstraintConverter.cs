using System.Collections.Generic;
using Courier.Models;

namespace Courier.Converters.Interfaces
{
    public interface ITimeConstraintConverter
    {
        /// <summary>
        /// Merges a stop's time constraints into one window; null when there are none.
        /// </summary>
        TimeConstraint Merge(IEnumerable<TimeConstraint> timeConstraints);
    }
}
