/*
 * DravarioExpress customer logic keeps all CloudCustomerLogic behaviour. Its UpdateParcel override
 * returns the given parcel unchanged, and the base three-argument overload reaches this override
 * through delegation.
 */
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using Evrinor.Service.Customerlogic.Cloud;

namespace Evrinor.Service.Customerlogic.DravarioExpress
{
    public class DravarioExpressCustomerLogic : CloudCustomerLogic, IEvrinorCustomerLogic
    {
        /// <inheritdoc/>
        public override Parcel UpdateParcel(Parcel parcelToUpdate, Address address = null)
        {
            // Don't do anything else for DRAVARIOExpress
            return parcelToUpdate;
        }
    }
}
