using MvvmCross;
using Evrinor.Core.Interfaces;

namespace Evrinor.Service.Customerlogic.Cloud.Beldavan
{
    /// <summary>
    /// Unlike some profiles, this class does not implement IEvrinorProfile, though it still
    /// registers the logic.
    /// </summary>
    public class BeldavanProfile : BaseProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, BeldavanLogic>();
        }
    }
}
