using Evrinor.Core.Interfaces;
using Evrinor.Service.Customerlogic.Cloud;
using MvvmCross;

namespace Evrinor.Service.Customerlogic.Cloud.DorneTra
{
    /// <summary>
    /// Profile that registers DorneTraLogic, so its parcels get the default survey. All base
    /// settings apply.
    /// </summary>
    public class DorneTraProfile : BaseProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, DorneTraLogic>();
        }
    }
}
