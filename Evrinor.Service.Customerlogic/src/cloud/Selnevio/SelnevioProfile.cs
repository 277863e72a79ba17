using Evrinor.Core.Interfaces;
using MvvmCross;
using Evrinor.Core.Models;
namespace Evrinor.Service.Customerlogic.Cloud.Selnevio
{
    public class SelnevioProfile :BaseProfile,IEvrinorProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            // Registers SelnevioLogic as the singleton client logic, built on first resolve.
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, SelnevioLogic>();
        }
    }
}
