/*
 * Marks a stop's place in a list: index 0 adds First, index count - 1 adds Last, so a single stop
 * (index 0, count 1) gets both flags.
 */
using Courier.Converters.Interfaces;
using Courier.Models.Util;

namespace Courier.Converters
{
    public class StopViewTypeConverter : IStopViewTypeConverter
    {
        public StopViewType FromIndex(int index, int count)
        {
            var type = StopViewType.Middle;
            if (index == 0)
            {
                type |= StopViewType.First;
            }

            if (index == count - 1)
            {
                type |= StopViewType.Last;
            }

            return type;
        }
    }
}
