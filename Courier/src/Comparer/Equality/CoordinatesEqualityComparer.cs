/*
 * Compares Coordinates by their latitude and longitude values and hashes from the same two values,
 * so equal coordinates share a hash code.
 */
using System.Collections.Generic;
using Courier.Models;

namespace Courier.Comparer.Equality
{
    public class CoordinatesEqualityComparer : IEqualityComparer<Coordinates>
    {
        public bool Equals(Coordinates x, Coordinates y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (ReferenceEquals(x, null))
                return false;
            if (ReferenceEquals(y, null))
                return false;
            if (x.GetType() != y.GetType())
                return false;
            // Both values must match exactly through Equals; there is no tolerance for nearly
            // equal positions.
            return x.Latitude.Equals(y.Latitude) && x.Longitude.Equals(y.Longitude);
        }

        public int GetHashCode(Coordinates obj)
        {
            // A null argument hashes to (1 * 397) ^ 1, which is 396.
            return ((obj != null ? obj.Latitude.GetHashCode() : 1) * 397) ^ (obj != null ? obj.Longitude.GetHashCode() : 1);
        }
    }
}
