using Evrinor.Core.Interfaces;
using MvvmCross;
using Evrinor.Core.Models;
namespace Evrinor.Service.Customerlogic.Cloud.LormeZa
{
    public class LormeZaProfile :BaseProfile,IEvrinorProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            // Registers LormeZaLogic as the singleton client logic, built on first use.
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, LormeZaLogic>();
        }
    }
}
