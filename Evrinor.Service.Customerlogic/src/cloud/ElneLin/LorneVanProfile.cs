/*
 * Registers LorneVanLogic as the IEvrinorCustomerLogic singleton, constructed lazily on the first
 * resolve rather than at registration.
 */
using QualaDor.Reporter.Lib.Core.Domain;
using MvvmCross;
using Evrinor.Core.Interfaces;

namespace Evrinor.Service.Customerlogic.Cloud.ElneLin
{
    public class LorneVanProfile : BaseProfile, IEvrinorProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, LorneVanLogic>();
        }
    }
}
