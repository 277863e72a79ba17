/*
 * Registers IxdevanLogic as the lazily constructed IEvrinorCustomerLogic singleton, so resolving
 * that interface yields the survey logic without age checks.
 */
using MvvmCross;
using Evrinor.Core.Interfaces;

namespace Evrinor.Service.Customerlogic.Cloud.Ixdevan
{
    public sealed class IxdevanProfile : BaseProfile, IEvrinorProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, IxdevanLogic>();
        }
    }
}
