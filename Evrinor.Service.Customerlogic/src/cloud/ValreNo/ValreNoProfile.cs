using Evrinor.Core.Interfaces;
using Evrinor.Service.Customerlogic.Cloud.ValreNo;

namespace Evrinor.Service.Customerlogic.Cloud.ValreNo
{
    using MvvmCross;

    public class ValreNoProfile : BaseProfile, IEvrinorProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            // ValreNoLogic is created on first resolve and reused afterwards.
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, ValreNoLogic>();
        }

    }
}
