using System;

namespace Courier.Converters.Interfaces
{
    public interface IDurationConverter
    {
        /// <summary>
        /// The duration for display, e.g. 90 minutes gives "1 h 30 min".
        /// </summary>
        string ToString(TimeSpan duration);
    }
}
