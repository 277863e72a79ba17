using Evrinor.Core.Interfaces;
using MvvmCross;
namespace Evrinor.Service.Customerlogic.Cloud.WelvaLor
{
    /// <summary>
    /// Registers the WelvaLor logic as the app's client logic.
    /// </summary>
    public class WelvaLorProfile :BaseProfile,IEvrinorProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            // Lazy singleton: the instance is built on first resolve and then shared.
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, WelvaLorCustomerLogic>();
        }
    }
}
