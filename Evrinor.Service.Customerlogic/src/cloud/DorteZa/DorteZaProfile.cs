using Evrinor.Core.Interfaces;
using MvvmCross;
using Evrinor.Core.Models;
namespace Evrinor.Service.Customerlogic.Cloud.DorteZa
{
    public class DorteZaProfile:BaseProfile,IEvrinorProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            // Registers DorteZaLogic as the shared client logic, built on first resolve.
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, DorteZaLogic>();
        }
    }
}
