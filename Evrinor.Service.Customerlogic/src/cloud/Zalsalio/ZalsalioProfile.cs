/*
 * Registers ZalsalioLogic as the IEvrinorCustomerLogic singleton, which is constructed lazily when
 * first resolved.
 */
using MvvmCross;
using Evrinor.Core.Interfaces;

namespace Evrinor.Service.Customerlogic.Cloud.Zalsalio
{
    public class ZalsalioProfile : BaseProfile, IEvrinorProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, ZalsalioLogic>();
        }
    }
}
