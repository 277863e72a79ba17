/*
 * Registers FruitLogic as the lazily built IEvrinorCustomerLogic singleton, so it is created on
 * first request and shared afterwards.
 */
using MvvmCross;
using Evrinor.Core.Interfaces;
using Evrinor.Service.Customerlogic.Cloud;
using Evrinor.Service.Customerlogic.Cloud.Plus;

namespace Evrinor.Service.Customerlogic.Fruit
{
    public sealed class FruitProfile : BaseProfile, IEvrinorProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, FruitLogic>();
        }
    }
}
