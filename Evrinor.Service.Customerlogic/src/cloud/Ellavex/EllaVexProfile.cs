using Evrinor.Core.Interfaces;
using MvvmCross;
namespace Evrinor.Service.Customerlogic.Cloud.Ellavex
{
    public class EllaVexProfile :BaseProfile,IEvrinorProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            // Registers EllaVexLogic as the singleton client logic, built lazily.
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, EllaVexLogic>();
        }
    }
}
