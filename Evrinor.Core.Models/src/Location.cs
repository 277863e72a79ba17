namespace Evrinor.Core.Models
{
    /// <summary>
    /// Coordinates of a geocoding result.
    /// </summary>
    public class Location
    {
        /// <summary>
        /// Plain class with no contract attributes; it maps by property name.
        /// </summary>
        public Location()
        {
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
