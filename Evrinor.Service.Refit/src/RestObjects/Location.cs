/*
 * Geocoded position of a stop with its address parts. GroupedAs, when above zero, marks stops
 * merged into one group, and ParcelComparer treats such stops as equal.
 */
namespace Evrinor.Service.Refit.RestObjects
{
    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Address { get; set; }
        public int? GroupedAs { get; set; }
        public string Remark { get; set; }
        public string GeocodeChangeReason { get; set; }
        public string LocationName { get; set; }
        public string PostalCode { get; set; }
        public string StreetName { get; set; }
        public string StreetNumber { get; set; }
    }
}
