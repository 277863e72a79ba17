using MvvmCross;
using Evrinor.Core.Interfaces;
using Evrinor.Service.Customerlogic.Cloud;

namespace Evrinor.Service.Customerlogic.Cloud.SoltaZo
{
    /// <summary>
    /// Registers SoltaZoLogic as the lazily created singleton customer logic for this profile.
    /// </summary>
    public class SoltaZoProfile : BaseProfile, IEvrinorProfile
    {
      public override void RegisterCustomerServiceImplementations()
      {
        Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, SoltaZoLogic>();
      }

    }
}
