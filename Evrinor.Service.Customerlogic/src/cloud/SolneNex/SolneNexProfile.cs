using MvvmCross;
using MvvmCross.ViewModels;
using Evrinor.Core.Interfaces;
using Evrinor.Service.Customerlogic.Cloud;

namespace Evrinor.Service.Customerlogic.Cloud.SolneNex
{
    /// <summary>
    /// Profile for the city courier; the demo profile derives from it and shares this registration.
    /// </summary>
    public class SolneNexProfile : BaseProfile, IEvrinorProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            // Lazy singleton: one SolneNexCustomerLogic is created on first resolution and then
            // reused.
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, SolneNexCustomerLogic>();
        }
    }
}
