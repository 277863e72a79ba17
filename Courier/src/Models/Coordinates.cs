using Courier.Comparer.Equality;

namespace Courier.Models
{
    /// <summary>
    /// A position in degrees. Two coordinates are equal when both values are exactly equal.
    /// </summary>
    public class Coordinates
    {
        private static readonly CoordinatesEqualityComparer Comparer = new CoordinatesEqualityComparer();

        public Coordinates(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public override bool Equals(object obj) => Comparer.Equals(this, obj as Coordinates);

        public override int GetHashCode() => Comparer.GetHashCode(this);
    }
}
