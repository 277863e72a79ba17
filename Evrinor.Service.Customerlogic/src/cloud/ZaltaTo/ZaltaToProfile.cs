using MvvmCross;
using Evrinor.Core.Interfaces;
using Evrinor.Service.Customerlogic.Cloud;

namespace Evrinor.Service.Customerlogic.Cloud.ZaltaTo
{
    /// <summary>
    /// Registers ZaltaToLogic as the lazily created singleton customer logic for this profile.
    /// </summary>
    public class ZaltaToProfile : BaseProfile, IEvrinorProfile
    {
      public override void RegisterCustomerServiceImplementations()
      {
        Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, ZaltaToLogic>();
      }
    }
}
