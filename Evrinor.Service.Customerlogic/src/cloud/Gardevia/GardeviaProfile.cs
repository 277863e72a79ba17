using Evrinor.Core.Interfaces;
using MvvmCross;
using Evrinor.Core.Models;
namespace Evrinor.Service.Customerlogic.Cloud.Gardevia
{
    public class GardeviaProfile :BaseProfile,IEvrinorProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            // Registers GardeviaLogic as the singleton client logic, lazily constructed.
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, GardeviaLogic>();
        }
    }
}
