using System;
using Courier.Converters.Interfaces;

namespace Courier.Converters
{
    public class DurationConverter : IDurationConverter
    {
        /// <summary>
        /// Hours and minutes, leaving out a zero part: "1 h 30 min", "2 h", "45 min".
        /// </summary>
        public string ToString(TimeSpan duration)
        {
            var hours = (int)duration.TotalHours;
            var minutes = duration.Minutes;
            if (hours == 0)
            {
                return $"{minutes} min";
            }

            return minutes == 0 ? $"{hours} h" : $"{hours} h {minutes} min";
        }
    }
}
