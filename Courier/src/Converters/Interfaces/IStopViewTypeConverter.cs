using Courier.Models.Util;

namespace Courier.Converters.Interfaces
{
    public interface IStopViewTypeConverter
    {
        /// <summary>
        /// Where the row at index stands in a list of count rows.
        /// </summary>
        StopViewType FromIndex(int index, int count);
    }
}
