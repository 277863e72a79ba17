using System.Globalization;
using Courier.Converters.Interfaces;

namespace Courier.Converters
{
    public class DistanceConverter : IDistanceConverter
    {
        /// <summary>
        /// One decimal in the current culture, e.g. 12345 m gives "12.3 km".
        /// </summary>
        public string ToStringKm(int meters) =>
            string.Format(CultureInfo.CurrentCulture, "{0:0.#} km", meters / 1000d);
    }
}
