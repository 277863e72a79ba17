/*
 * Decides whether a delivery address has a contract deadline set exactly on 9:00 or 12:00 local
 * time.
 */
using System.Linq;
using Evrinor.Core.Interfaces.EvrinorService;
using Evrinor.Core.Models;

namespace Evrinor.Core.Services
{
    public class ContractService : IContractService
    {
        public bool HasPreNineOrPreTwelveContract(string domain, DeliveryAddress address)
        {
            // Only DRAVARIO and ACCEPT-DRAVARIO domains, compared case-insensitively, can have these
            // contracts; any other domain returns false.
            if (domain.ToLowerInvariant() == "DRAVARIO".ToLowerInvariant() || domain.ToLowerInvariant() == "ACCEPT-DRAVARIO".ToLowerInvariant())
            {
                // A CONTRACT constraint qualifies when its DeliverBeforeUtc, converted with
                // ToLocalTime, is on hour 9 or 12 with zero minutes, seconds and milliseconds.
                // Constraints without a deadline are skipped. For example, 09:00:00 local matches
                // but 09:00:30 does not.
                return address.Parcels.Any(parcel => parcel.Constraints.Where(constraint => constraint.ConstraintType == ConstraintType.CONTRACT).Select(constraint => constraint.DeliverBeforeUtc).Where(deliverBeforeUtc => deliverBeforeUtc.HasValue).Select(deliverBeforeUtc => deliverBeforeUtc.Value.ToLocalTime()).Any(deliverBeforeLocal => (deliverBeforeLocal.Hour == 9 || deliverBeforeLocal.Hour == 12) && deliverBeforeLocal.Minute == 0 && deliverBeforeLocal.Second == 0 && deliverBeforeLocal.Millisecond == 0));
            }

            return false;
        }
    }
}
