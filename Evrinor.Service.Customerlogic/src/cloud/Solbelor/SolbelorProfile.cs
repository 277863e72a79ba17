using MvvmCross;
using Evrinor.Core.Interfaces;

namespace Evrinor.Service.Customerlogic.Cloud.Solbelor
{
    /// <summary>
    /// Registers a lazily constructed singleton and does not implement IEvrinorProfile.
    /// </summary>
    public class SolbelorProfile : BaseProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, SolbelorLogic>();
        }
    }
}
