/*
 * Parcel model for a route stop as read from the service, together with its address, units,
 * payment and time-window parts. UncleansedStop extends Parcel with the core model's raw address
 * details and checks used for display. ParcelComparer decides when two parcels count as the same
 * stop: by a shared group number when both are grouped, otherwise by exact coordinates. Its hash
 * codes match that rule, so it works in sets, dictionaries and Distinct.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Evrinor.Core.Models.Interface;

namespace Evrinor.Service.Refit.RestObjects
{
    public class UncleansedStop : Parcel, IUncleansedStop
    {
        /// <summary>
        /// Declares its own RawAddressDetails of the core model type, which hides the base Parcel
        /// property of the same name; code holding an UncleansedStop reference sees this one, while
        /// code holding a Parcel sees the base one.
        /// </summary>
        public Evrinor.Core.Models.RawAddressDetails RawAddressDetails { get; set;  }

        /// <summary>
        /// True when either end of the delivery window is set; a DeliveryBefore alone still counts.
        /// </summary>
        public bool HasConstraint => this.DeliveryAfter.HasValue || this.DeliveryBefore.HasValue;

        public string AfterText => ">";
        public string FromText => "V";
        public string BeforeText => "<" ;
        public string ToText => "T";

        public bool HasGeocodeLocation()
        {
            return this.GeocodeLocation != null;
        }

        /// <summary>
        /// A whitespace-only name counts as absent; RawAddressDetails itself must be set before
        /// this is read.
        /// </summary>
        public bool HasReceiverName => this.RawAddressDetails.ReceiverName != null && !string.IsNullOrWhiteSpace(this.RawAddressDetails.ReceiverName);
    }

    public class Parcel
    {
        public string ParcelId { get; set; }

        public string RawAddress { get; set; }
        public bool Done { get; set; }
        public ulong? ClientDoneTime { get; set; }
        public bool ResolveBased { get; set; }

        [Obsolete("This value is obsolete in our back-end")]
        public int? ArrivalTime { get; set; }
        
        public int? DrivingTime { get; set; }
        public int? ServiceDuration { get; set; }
        public ulong? ExpectedArrivalTime { get; set; }
        public bool Pickup { get; set; }
        public bool? Unresolvable { get; set; }
        public int Distance { get; set; }
        public Location GeocodeLocation { get; set; }
        public ulong? DeliveryBefore { get; set; }
        public ulong? DeliveryAfter { get; set; }
        public List<TimeConstraint> TimeConstraints { get; set; }
        public ParcelExtension Extensions { get; set; }
        public RawAddressDetails RawAddressDetails { get; set; }
        public string ShelveLocationCode { get; set; }
        public Payment PaymentInformation { get; set; }
        public List<Unit> Units { get; set; }
    }

    public class RawAddressDetails
    {
        public string ReceiverName { get; set; }
        public string StreetName { get;  set; }
        public string HouseNumber { get;  set; }
        public string BuildingName { get;  set; }
        public string PostCode { get;  set; }
        public string DistictName { get;  set; }
        public string CityName { get;  set; }
        public string CountryCode { get;  set; }
        public string ContactName { get;  set; }
        public List<string> AddressLines { get; private set; } = new List<string>();
    }

    public class Unit
    {
        public string UnitName { get;  set; }
        public double Deliver { get;  set; }
        public double Retrieve { get;  set; }
    }

    class ParcelComparer : IEqualityComparer<Parcel>
    {
        public bool Equals(Parcel x, Parcel y)
        {
            // A parcel without a geocode location equals nothing, not even itself.
            var xLoc = x.GeocodeLocation;
            var yLoc = y.GeocodeLocation;

            if(xLoc == null || yLoc == null)
            {
                return false;
            }

            var xLocMergedAs = xLoc.GroupedAs;
            var yLocMergedAs = yLoc.GroupedAs;

            // Ungrouped means GroupedAs is null or zero; two ungrouped stops are equal only when
            // latitude and longitude match exactly as doubles, with no tolerance.
            if( (!xLocMergedAs.HasValue || xLocMergedAs.Value == 0) &&
                (!yLocMergedAs.HasValue || yLocMergedAs.Value == 0))
            {

                if (!xLoc.Latitude.Equals(yLoc.Latitude))
                {
                    return false;
                }

                if (!xLoc.Longitude.Equals(yLoc.Longitude))
                {
                    return false;
                }

                return true;
            }
            else
            {

                // When both are grouped, they are equal if the group numbers match, e.g. 5 and 5,
                // whatever their coordinates. One grouped and one ungrouped, or a negative group
                // number, gives false.
                if (xLocMergedAs.HasValue && xLocMergedAs.Value > 0 &&
                   yLocMergedAs.HasValue && yLocMergedAs.Value > 0)
                {
                    if (xLocMergedAs.Value.Equals(yLocMergedAs.Value))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public int GetHashCode(Parcel obj)
        {
            // Follows the same split as Equals so that equal parcels hash alike: ungrouped stops
            // hash their coordinates, grouped stops their group number.
            if (obj.GeocodeLocation != null)
            {
                if (!obj.GeocodeLocation.GroupedAs.HasValue ||
                        obj.GeocodeLocation.GroupedAs.Value == 0)
                {
                    // Taken from http://stackoverflow.com/questions/263400/what-is-the-best-algorithm-for-an-overridden-system-object-gethashcode
                    unchecked
                    {
                        // unchecked lets the arithmetic wrap on overflow; the result is (17 * 23 +
                        // longitude hash) * 23 + latitude hash.
                        var hash = 17;
                        hash = hash * 23 + obj.GeocodeLocation.Longitude.GetHashCode();
                        hash = hash * 23 + obj.GeocodeLocation.Latitude.GetHashCode();

                        return hash;
                    }
                }
            }

            if (obj.GeocodeLocation != null)
            {
                if (obj.GeocodeLocation.GroupedAs.HasValue)
                {
                    if (obj.GeocodeLocation.GroupedAs.Value > 0)
                    {
                        return obj.GeocodeLocation.GroupedAs.Value.GetHashCode();
                    }
                }
            }

            // Reached for a missing location or a negative group number; such parcels never
            // compare equal, so any hash stays consistent.
            return obj.ParcelId.GetHashCode();

        }
    }

    public class Payment
    {
        public decimal Amount { get; set; }
        public string Currency { get; set; }
    }

    public class TimeConstraint
    {
        public DateTimeOffset? DeliverAfter { get; set; }
        public DateTimeOffset? DeliverBefore { get; set; }
        public TimeConstraintType TimeConstraintType { get; set; }
    }
}
