/*
 * Decides when two Address values count as the same by comparing six fields: house number,
 * postcode, country code, street name, house number addition and city name. The hash is built from
 * those same six fields, so addresses that compare equal always get equal hash codes, which hashed
 * collections need.
 */
using System.Collections.Generic;
using Courier.Models;

namespace Courier.Comparer.Equality
{
    public sealed class AddressEqualityComparer : IEqualityComparer<Address>
    {
        public bool Equals(Address x, Address y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (ReferenceEquals(x, null))
                return false;
            if (ReferenceEquals(y, null))
                return false;
            // Addresses of different runtime types never compare equal, even when every field
            // matches.
            if (x.GetType() != y.GetType())
                return false;

            return x.HouseNumber == y.HouseNumber &&
                x.Postcode == y.Postcode &&
                x.CountryCode == y.CountryCode &&
                x.StreetName == y.StreetName &&
                x.HouseNumberAddition == y.HouseNumberAddition &&
                x.CityName == y.CityName;
        }

        public int GetHashCode(Address obj)
        {
            if (obj == null)
                return 0;
            // Each null field adds 0 to the hash. Unchecked makes the multiply-by-397 chain wrap
            // on overflow rather than throw under checked builds.
            unchecked
            {
                var hashCode = obj.HouseNumber != null ? obj.HouseNumber.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ (obj.Postcode != null ? obj.Postcode.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (obj.CountryCode != null ? obj.CountryCode.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (obj.StreetName != null ? obj.StreetName.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^
                    (obj.HouseNumberAddition != null ? obj.HouseNumberAddition.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (obj.CityName != null ? obj.CityName.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
