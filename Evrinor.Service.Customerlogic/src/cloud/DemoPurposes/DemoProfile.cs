/*
 * Registers DemoCustomerLogic with MvvmCross as the lazily constructed singleton behind
 * IEvrinorCustomerLogic.
 */
using MvvmCross;
using Evrinor.Core.Interfaces;
using Evrinor.Service.Customerlogic.Cloud;

namespace Evrinor.Service.Customerlogic.Cloud.DemoPurposes
{
    public class DemoProfile : BaseProfile, IEvrinorProfile
    {
      public override void RegisterCustomerServiceImplementations()
      {
        Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, DemoCustomerLogic>();
      }
    }
}
