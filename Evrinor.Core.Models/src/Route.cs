/*
 * A full route: the overview figures inherited from RouteOverview, plus its ordered delivery
 * stops, its start and end points, and any stops still lacking a geocoded location. The
 * constructor copies an existing overview and orders the given stops through OrderAddresses.
 */
namespace Evrinor.Core.Models
{
    using Models.Interface;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract]
    public class Route : RouteOverview
    {
        #region Public Properties

        [DataMember(Name = "DeliveryAddresses")]
        public IOrderedEnumerable<DeliveryAddress> DeliveryAddresses { get; set; }

        [DataMember]
        public IEnumerable<IUncleansedStop> UncleansedStops
        {
            get => _uncleansedStops;
            // Keeps only stops without a geocode location and materialises them into a list.
            // Assigning null stores null.
            set => _uncleansedStops = value?.Where(x => !x.HasGeocodeLocation()).ToList();
        }

        private IEnumerable<IUncleansedStop> _uncleansedStops = new List<IUncleansedStop>();

        #endregion

        #region Constructors
        public Route() { }
        public Route(RouteOverview overview, IEnumerable<DeliveryAddress> deliveryAddresses, StartEndLocation startLocation, StartEndLocation endLocation) : base(overview)
        {   
            // Throws if deliveryAddresses is null, because OrderBy rejects a null source.
            DeliveryAddresses = OrderAddresses(deliveryAddresses);
            StartLocation = startLocation;
            EndLocation = endLocation;
        }

        #endregion

        public static IOrderedEnumerable<DeliveryAddress> OrderAddresses(IEnumerable<DeliveryAddress> deliveryAddresses)
        {
            // Sorts on !Delivered, and false sorts before true, so delivered stops come first;
            // each block is then sorted by SequenceNumber. For example, stops 1 (open), 2
            // (delivered) and 3 (open) come out as 2, 1, 3.
            return deliveryAddresses.OrderBy(addr => !addr.Delivered).ThenBy(addr => addr.SequenceNumber);
        }

    }
}
