namespace Evrinor.Core.Models
{
    /// <summary>
    /// Distance.
    /// </summary>
    public class Distance
    {
        /// <summary>
        /// Kilometers is computed once here; setting Meters later does not update it. For example,
        /// 1500 gives 1.5.
        /// </summary>
        public Distance(int meters)
        {
            this.Meters = meters;
            this.Kilometers = meters / (double)1000;
        }

        public Distance() { }

        /// <summary>
        /// Gets or sets the distance in meters.
        /// </summary>
        /// <value>
        /// The meters.
        /// </value>
        public int Meters { get; set; }

        /// <summary>
        /// Gets or sets the distance in kilometers.
        /// </summary>
        /// <value>
        /// The kilometers.
        /// </value>
        public double Kilometers { get; set; }
    }
}
