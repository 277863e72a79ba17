using Evrinor.Core.Interfaces;
using MvvmCross;
using Evrinor.Core.Models;
namespace Evrinor.Service.Customerlogic.Cloud.ElneLin
{
    public class ElneLinProfile :BaseProfile,IEvrinorProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            // Registers ElneLinLogic as the singleton client logic, created lazily.
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, ElneLinLogic>();
        }
    }
}
