/*
 * Registers EvvoTroLogic as the IEvrinorCustomerLogic singleton, which MvvmCross constructs lazily
 * on first resolve.
 */
using MvvmCross;
using Evrinor.Core.Interfaces;

namespace Evrinor.Service.Customerlogic.Cloud.EvvoTro
{
    public class EvvoTroProfile : BaseProfile, IEvrinorProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, EvvoTroLogic>();
        }
    }
}
