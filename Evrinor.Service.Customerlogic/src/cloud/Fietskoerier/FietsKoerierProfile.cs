/*
 * Registers FietsKoerierLogic with MvvmCross as the lazily constructed singleton behind
 * IEvrinorCustomerLogic.
 */
using MvvmCross;
using Evrinor.Core.Interfaces;
using Evrinor.Service.Customerlogic.Cloud;

namespace Evrinor.Service.Customerlogic.Cloud.Fietskoerier
{
  public class FietsKoerierProfile : BaseProfile, IEvrinorProfile
  {
    public override void RegisterCustomerServiceImplementations()
    {
      Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, FietsKoerierLogic>();
    }
  }
}
