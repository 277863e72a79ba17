using MvvmCross;
using MvvmCross.ViewModels;
using Evrinor.Core.Interfaces;
using Evrinor.Service.Customerlogic.Cloud;
using Evrinor.Service.Customerlogic.Cloud.CalroTra;


namespace Evrinor.Service.Customerlogic.Cloud.CalroTra
{
    /// <summary>
    /// Profile for the recycling client; it decides which customer logic the app resolves.
    /// </summary>
    public class CalroTraProfile : BaseProfile, IEvrinorProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            // Lazy singleton: one CalroTraLogic is built the first time the interface is resolved
            // and then shared.
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, CalroTraLogic>();
        }


    }
}
