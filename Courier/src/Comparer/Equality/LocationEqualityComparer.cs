/*
 * Treats two Location values as equal when their runtime types match and both their coordinates
 * and their addresses match. The comparison is delegated to the coordinate and address comparers
 * held in the fields. The hash combines those two comparers' hashes, so it agrees with Equals.
 */
using System.Collections.Generic;
using Courier.Models;
using Courier.Models.Location;

namespace Courier.Comparer.Equality
{
    public sealed class LocationEqualityComparer : IEqualityComparer<Location>
    {
        private readonly IEqualityComparer<Address> _addressComparer = new AddressEqualityComparer();
        private readonly IEqualityComparer<Coordinates> _coordinatesComparer = new CoordinatesEqualityComparer();

        public bool Equals(Location x, Location y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (ReferenceEquals(x, null))
                return false;
            if (ReferenceEquals(y, null))
                return false;
            if (x.GetType() != y.GetType())
                return false;


            // Coordinates are checked first, and the address comparer runs only if they match. The
            // address comparer handles null addresses itself: two nulls are equal, and null
            // against non-null is not.
            return _coordinatesComparer.Equals(x.Coordinates, y.Coordinates) &&
                _addressComparer.Equals(x.Address, y.Address);
        }

        public int GetHashCode(Location obj)
        {
            if (obj == null)
                return 0;

            unchecked
            {
                // A missing address contributes 0. A null Coordinates is passed to the coordinates
                // comparer, which returns 396 for it.
                return (_coordinatesComparer.GetHashCode(obj.Coordinates) * 397) ^
                    (obj.Address != null ? _addressComparer.GetHashCode(obj.Address) : 0);
            }
        }
    }
}
