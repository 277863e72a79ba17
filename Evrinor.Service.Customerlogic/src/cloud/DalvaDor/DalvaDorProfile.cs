using MvvmCross;

using Evrinor.Core.Interfaces;

namespace Evrinor.Service.Customerlogic.Cloud.DalvaDor
{
	public class DalvaDorProfile : BaseProfile, IEvrinorProfile
    {
        public override void RegisterCustomerServiceImplementations()
        {
            // Lazy singleton: one DalvaDorLogic instance is created on first resolve and shared
            // afterwards.
            Mvx.LazyConstructAndRegisterSingleton<IEvrinorCustomerLogic, DalvaDorLogic>();
        }
	}
}
