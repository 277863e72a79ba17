using Evrinor.Core.Interfaces;
using MvvmCross;
using Evrinor.Core.Models;
namespace Evrinor.Service.Customerlogic.Cloud.Brabeto
{
    public class BrabetoProfile:BaseProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            // Registers BrabetoLogic as the shared client logic, constructed on first resolve.
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, BrabetoLogic>();
        }
    }
}
