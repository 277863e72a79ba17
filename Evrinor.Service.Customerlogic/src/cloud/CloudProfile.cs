/*
 * Plain cloud profile that keeps every BaseProfile default and registers the pass-through
 * CloudCustomerLogic as the IEvrinorCustomerLogic singleton.
 */
using Evrinor.Core.Interfaces;
using MvvmCross;

namespace Evrinor.Service.Customerlogic.Cloud
{
    public sealed class CloudProfile : BaseProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, CloudCustomerLogic>();
        }
    }
}
