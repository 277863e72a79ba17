/*
 * ProfileFactory uses this profile for the "decathlon" domain. It registers DecathlonLogic as the
 * singleton IEvrinorCustomerLogic, built on first resolve.
 */
using MvvmCross;
using Evrinor.Core.Interfaces;
using Evrinor.Service.Customerlogic.Cloud;

namespace evrinor.service.customerlogic.cloud.Decathlon
{
    public class DecathlonProfile : BaseProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, DecathlonLogic>();
        }
    }
}
