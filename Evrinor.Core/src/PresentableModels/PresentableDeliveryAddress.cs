/*
 * Wraps a DeliveryAddress for a route detail list. It copies the source's values into the base
 * type and adds derived flags the UI can bind to. The flags test for a constraint window, a
 * receiver name, a relative arrival and distance, and parcels with payment. AddressStatus combines
 * current, delivered and pending state with a WontMakeIt or TooEarly flag, found by comparing the
 * planned arrival with the delivery window. WaitingTime gives how long an undelivered stop arrives
 * before its window opens.
 */
using System;
using System.Linq;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using Evrinor.Core.Models.Interface;
using MvvmCross;

namespace Evrinor.Core.PresentableModels
{
    public class PresentableDeliveryAddress : DeliveryAddress, IPresentableRouteDetailItem
    {
        private IEvrinorSettingsService _settingsService;

        /// <summary>
        /// Resolved from the container on first access, then cached.
        /// </summary>
        public IEvrinorSettingsService SettingsService {
            get
            {
                if (_settingsService == null)
                {
                    _settingsService = Mvx.Resolve<IEvrinorSettingsService>();
                }

                return _settingsService;
            }
        }
        public string Remark { get; set; }
        /// <summary>
        /// The object cast forces a reference null test; a window with either bound counts.
        /// </summary>
        public bool HasConstraint => (object)CombinedConstraint != null
&& (CombinedConstraint.DeliverAfterUtc.HasValue || CombinedConstraint.DeliverBeforeUtc.HasValue);

        /// <summary>
        /// Only RawDetails is null-checked; Location itself must be set.
        /// </summary>
        public bool HasReceiverName => !String.IsNullOrWhiteSpace(Location.RawDetails?.ReceiverName);

        public bool HasRelativeArrivalTime => (object)Details != null && Details.RelativeArrival.HasValue;

        /// <summary>
        /// A zero distance counts as no distance.
        /// </summary>
        public bool HasDistance => (object)Details?.RelativeDistance != null
            && Details.RelativeDistance.Meters > 0;

        /// <summary>
        /// An empty parcel list gives false.
        /// </summary>
        public bool HasParcelWithPayment => Parcels.Any(parcel => parcel.HasPayment);

        public byte[] MarkerIcon { get; set; }

        private DeliveryAddressStatus _addressStatus;

        public PresentableDeliveryAddress(DeliveryAddress add, byte[] markerIcon = null)
            : base(add.Parcels, add.GroupIdentifier, add.Location, add.Details,
            add.SequenceNumber, add.DeliveredTimeUtc, add.ArrivalTimeUtc, add.UnderRecalculation)
        {
            MarkerIcon = markerIcon;
        }

        /// <summary>
        /// The stored field is cleared on every read, so the flags reflect only the current state.
        /// </summary>
        public DeliveryAddressStatus AddressStatus
        {
            get
            {
                _addressStatus = default(DeliveryAddressStatus);

                if (IsCurrent)
                {
                    _addressStatus |= DeliveryAddressStatus.Current;
                }

                // A delivered stop returns at once, keeping Current if set, so it never gets a
                // timing flag.
                if (Delivered)
                {
                    return _addressStatus |= DeliveryAddressStatus.Delivered;
                }
                else if (!IsCurrent)
                {
                    // Pending marks a stop that is neither delivered nor current.
                    _addressStatus |= DeliveryAddressStatus.Pending;
                }

                if (CombinedConstraint == null)
                {
                    return _addressStatus;
                }

                // The deliver-before check runs first, so an arrival outside both bounds gets only
                // WontMakeIt.
                if (CombinedConstraint.DeliverBeforeUtc.HasValue
                    && ArrivalTimeUtc > CombinedConstraint.DeliverBeforeUtc.Value)
                {
                    return _addressStatus |= DeliveryAddressStatus.WontMakeIt;
                }

                // A null arrival time compares false with both bounds and gets no timing flag.
                // Example: window opening 10:00 and arrival 09:40 gives TooEarly; arrival at 10:00
                // or later gives none.
                if (CombinedConstraint.DeliverAfterUtc.HasValue
                    && ArrivalTimeUtc < CombinedConstraint.DeliverAfterUtc.Value)
                {
                    return _addressStatus |= DeliveryAddressStatus.TooEarly;
                }

                return _addressStatus;
            }

            // Stores the field only; the getter recomputes and overwrites it on each read.
            private set
            {
                _addressStatus = value;
            }
        }

        public bool IsCurrent { get; set; }

        /// <summary>
        /// Takes the delivered time for delivered stops and the arrival time otherwise, as local
        /// time of day; the chosen value must be non-null, or .Value throws.
        /// </summary>
        public TimeSpan? ArrivalOrDeliveryTime => (Delivered ? DeliveredTimeUtc.Value : ArrivalTimeUtc.Value)
                                                        .ToLocalTime()
                                                        .TimeOfDay;

        /// <summary>
        /// Gets the amount of time, the driver will be waiting on this destination until it's ready.
        /// Check <see cref="HasWaitingTime"/> to see if there's a <see cref="DeliverAfterUtc"/>.
        /// </summary>
        /// <value>The waiting time.</value>
        public TimeSpan? WaitingTime
        {
            get
            {
                // Example: arrival 09:40 with the window opening at 10:00 gives 20 minutes. A
                // delivered stop, a missing time or an arrival at or after the opening gives null.
                if (!Delivered &&
                    CombinedConstraint?.DeliverAfterUtc != null &&
                    ArrivalTimeUtc != null &&
                    CombinedConstraint.DeliverAfterUtc.Value > ArrivalTimeUtc.Value)
                {
                    return CombinedConstraint.DeliverAfterUtc.Value - ArrivalTimeUtc.Value;
                }

                return null;
            }
        }

        public bool HasWaitingTime => WaitingTime.HasValue;
    }
}
